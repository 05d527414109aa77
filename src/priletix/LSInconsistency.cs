using System;
using static priletix.EntryPoint;

namespace priletix
{
	/// <summary>
	/// Class giving detailed information on a detected inconsistency.
	/// </summary>
	public class LSInconsistency
	{
		internal readonly LSModel Model;

		internal LSInconsistency(LSModel model)
		{
			Model = model;
		}
		
		/// <summary>
		/// The number of causes of the inconsistency.
		/// </summary>
		public int GetNbCauses()
		{
			// The environment is checked before every native call, and the solver pointer is read
			// from the model each time.
			Model.Ls.CheckEnv();
			return LsIisNbCauses(Model.Ls.SolverPtr);
		}

		/// <summary>
		/// Method to retrieve the cause expression at a given index.
		/// </summary>
		/// <param name="causeIndex">Index of the cause</param>
		public LSExpression GetCause(int causeIndex)
		{
			Model.Ls.CheckEnv();
			LsIisNbCauses(Model.Ls.SolverPtr);
			// A new wrapper is built on each call, so two calls for the same index return distinct
			// objects.
			return new LSExpression(Model, LsIisCause(Model.Ls.SolverPtr, causeIndex));
		}

		/// <summary>
		/// String representation of the inconsistency.
		/// </summary>
		public override string ToString()
		{
			Model.Ls.CheckEnv();
			return RetrieveString(LsIisToString, Model.Ls.SolverPtr);
		}

		/// <summary>
		/// Equality rests only on the owning model, so any two inconsistencies of one model compare
		/// equal. GetHashCode follows the same rule.
		/// </summary>
		protected bool Equals(LSInconsistency other)
		{
			return Equals(Model, other.Model);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// An exact type match is required, so a derived instance never equals a base one.
			if (obj.GetType() != GetType()) return false;
			return Equals((LSInconsistency) obj);
		}

		public override int GetHashCode()
		{
			return (Model != null ? Model.GetHashCode() : 0);
		}
	}
}

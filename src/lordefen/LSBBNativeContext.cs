/*
 * Gives a native function callback read access to its argument buffer. Ls and Buffer are filled in
 * after construction by internal code, and every query passes the solver handle, the buffer
 * pointer and a position to LordeFenIM.
 */
using System;

namespace lordefen
{
    public class LSBBNativeContext
    {
        internal LordeFen Ls;
        internal IntPtr Buffer;

        /// <summary>
        /// Leaves Ls null and Buffer zero. Every public method dereferences Ls, so both fields must
        /// be set before the context is handed to user code.
        /// </summary>
        internal LSBBNativeContext() {}

        public LordeFen GetLordeFen() {
            Ls.CheckEnv();
            return Ls;
        }
        public bool IsBool(int pos) {
            Ls.CheckEnv();
            return LordeFenIM.bb_buffer_is_bool(Ls.BBsolver, Buffer, pos);
        }

        public bool IsInt(int pos) {
            Ls.CheckEnv();
            return LordeFenIM.bb_buffer_is_int(Ls.BBsolver, Buffer, pos);
        }

        public bool IsDouble(int pos) {
            Ls.CheckEnv();
            return LordeFenIM.bb_buffer_is_double(Ls.BBsolver, Buffer, pos);
        }

        public long GetIntValue(int pos) {
            Ls.CheckEnv();
            return LordeFenIM.bb_buffer_get_int_value(Ls.BBsolver, Buffer, pos);
        }

        public double GetDoubleValue(int pos) {
            Ls.CheckEnv();
            return LordeFenIM.bb_buffer_get_double_value(Ls.BBsolver, Buffer, pos);
        }

        public int Count() {
            Ls.CheckEnv();
            return LordeFenIM.bb_buffer_size(Ls.BBsolver, Buffer);
        }

        public override int GetHashCode() {
            // A constant hash stays consistent with Equals, which compares Ls and Buffer, because
            // equal objects always share the value 53.
            return 53;
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            if (!(obj is LSBBNativeContext)) {
                return false;
            }
            return ((LSBBNativeContext)obj).Ls.Equals(Ls) && ((LSBBNativeContext)obj).Buffer == Buffer;
        }
    }
}

// Stand-in for the native black-box engine (libpriletixnativenet) that the lordefen library
// calls through DllImport. Written from lordefen's C# callers alone: a model of Bool, Int and
// Float decisions, constants, native functions, a Call and one objective, solved by evaluating
// the user's evaluation points, then seeded random points in the decisions' bounds.
#pragma once

#include <cstdint>
#include <string>
#include <vector>

namespace bb {

// Expression kinds: the values of LSBBOperator, then evaluation points (see Expr).
enum Kind { Bool = 0, Int = 1, Float = 2, Const = 3, NativeFunction = 4, Call = 5, Point = 6 };

// LSBBState values.
enum State { Modeling = 0, Running = 1, Paused = 2, Stopped = 3 };

// Positions in LSBBErrorCode.
enum ErrorCode { ApiError = 0, ModelError = 2, CallbackError = 3 };

// Fixed number of evaluations of a solve with neither an evaluation limit nor a time limit.
const int EvaluationBudget = 1000;

enum ValueType { BoolValue, IntValue, DoubleValue };

struct Value {
    ValueType type = IntValue;
    int64_t i = 0;
    double d = 0;
};

typedef double (*NativeHook)(void* solver, void* buffer, void* userdata);
typedef void (*ExceptionHook)(int code, const char* msg, const char* file, const char* func, int line);

// Argument values of one native function call.
struct Buffer {
    std::vector<Value> values;
};

// An expression, addressed by its index in Solver::exprs. An evaluation point is an entry of
// kind Point, so its id is an expression index too; no operator takes it as an operand.
struct Expr {
    Kind kind;
    std::vector<int> operands;
    Value value;  // a constant's value, or the decision's value in the point under evaluation
    Value best;   // the value in the best point found (for the objective, its returned value)
    NativeHook hook = nullptr;
    void* userdata = nullptr;
    int target = -1;  // Point: the native function or Call it was created for
    std::vector<Value> args;
    bool hasReturned = false;
    double returned = 0;
};

struct Solver {
    std::vector<Expr> exprs;
    State state = Modeling;
    int objective = -1;
    int direction = 0;  // 0 minimize, 1 maximize
    int seed = 0;
    int timeLimit = 0;        // seconds, 0 for none
    int evaluationLimit = 0;  // 0 for none
    bool hasBound = false;
    double bound = 0;
    bool hasBest = false;
    bool stopRequested = false;
    bool interrupted = false;
    std::string interruptMessage;
    Buffer* buffer = nullptr;  // the buffer of the native call under way, if any
};

extern ExceptionHook exceptionHook;

// Reports misuse through the exception hook; the caller then returns a neutral value.
void fail(int code, const std::string& msg, const char* file, const char* func, int line);
#define BB_FAIL(code, msg, func) ::bb::fail(code, msg, __FILE__, func, __LINE__)

// Runs a solve on a closed model whose objective is a complete Call; ends Stopped.
void solve(Solver* s);

}  // namespace bb

// Stand-in for the native optimization engine that priletix calls (libpriletix130.so).
// A plain replacement written from the C# callers in src/priletix/EntryPoint.cs: it holds the
// model, evaluates it and runs a small seeded random search. Rules: ../shared/STAND-INS.md.
#pragma once

#include <cstdint>
#include <map>
#include <memory>
#include <set>
#include <string>
#include <vector>

typedef long long i64;

// Type codes, shared by expression types and buffer values.
enum { T_UNDEF = 0, T_BOOL = 1, T_INT = 2, T_FLOAT = 4, T_ARRAY = 8, T_COLL = 16, T_FUNC = 32, T_INTERVAL = 64 };

// Operators, numbered as LSOperator.
enum {
    O_BOOL, O_FLOAT, O_CONST, O_SUM, O_SUB, O_PROD, O_MAX, O_MIN, O_EQ, O_NEQ, O_GEQ, O_LEQ, O_GT, O_LT,
    O_IF, O_NOT, O_AND, O_OR, O_XOR, O_ABS, O_DIST, O_DIV, O_MOD, O_ARRAY, O_AT, O_SCALAR, O_CEIL,
    O_FLOOR, O_ROUND, O_SQRT, O_LOG, O_EXP, O_POW, O_COS, O_SIN, O_TAN, O_INT, O_PIECEWISE, O_LIST,
    O_COUNT, O_INDEXOF, O_PARTITION, O_DISJOINT, O_EXTFUNC, O_CALL, O_LAMBDA, O_ARGUMENT, O_RANGE,
    O_CONTAINS, O_SET, O_DEPRECATED, O_COVER, O_FIND, O_SORT, O_INTERVAL, O_START, O_END, O_LENGTH,
    O_DISTINCT, O_INTERSECTION, O_COUNT_OF_OPERATORS
};

// States, numbered as LSState.
enum { S_MODELING, S_RUNNING, S_PAUSED, S_STOPPED };

// Error codes, numbered as LSErrorCode.
enum { E_API, E_FILE, E_MODEL, E_CALLBACK };

// Callback types, numbered as LSCallbackType.
enum { CB_PHASE_STARTED, CB_PHASE_ENDED, CB_DISPLAY, CB_TICKED };

// External function subtypes: int and double as LSExternalContext uses, array ones their own.
enum { F_INT = 2, F_DOUBLE = 4, F_INT_ARRAY = 8, F_DOUBLE_ARRAY = 16 };

struct Interval { i64 start, end; };  // as LSInterval: [start, end), void when start > end

struct Buffer;

// A value: bool, int, double, array, collection (ints), interval or function; undef marks an
// undefined value of the given type.
struct Value {
    int type = T_INT;
    bool undef = false;
    i64 i = 0;
    double d = 0;
    Interval itv = {0, 0};
    std::shared_ptr<Buffer> buf;
    int fn = -1;
};

// A list of values: array elements, collection values, arguments of a call, evaluation point.
struct Buffer {
    std::vector<Value> items;
    i64 domain = -1;                   // n of a List(n) or Set(n) value
    std::shared_ptr<Value> fallback;   // default of Array(range, lambda, default)
};

// Typed named values: parameters, statistics, phase parameters, expression attributes, globals.
enum { A_BOOL = 1, A_INT, A_LONG, A_DOUBLE, A_STRING };
struct Attr { int kind = A_INT; i64 i = 0; double d = 0; std::string s; };
struct Attrs { std::map<std::string, Attr> m; };

typedef i64 (*IntFunctionHook)(void* solver, void* buffer, void* userData);
typedef double (*DoubleFunctionHook)(void* solver, void* buffer, void* userData);
typedef void (*ArrayFunctionHook)(void* solver, void* buffer, void* result, void* userData);
typedef void (*CallbackHook)(void* solver, int type, void* userData);
typedef void (*LogWriterHook)(void* solver, const char* message, int length, void* userData);
typedef void (*ExceptionHook)(int code, const char* msg, const char* file, const char* func, int line,
                              void* exdata, void* userData);

struct Expr {
    int op = O_CONST;
    std::vector<int> ops;
    std::string name;
    bool isDouble = false;   // constants
    i64 ival = 0;
    double dval = 0;
    int subtype = 0;         // external functions
    void* hook = nullptr;
    void* userData = nullptr;
    std::unique_ptr<Attrs> attrs;
    std::vector<std::shared_ptr<Buffer>> points;  // evaluation points: slot 0 result, then args
};

struct Objective {
    int expr, dir;
    bool thresholdSet = false, thresholdInt = false;
    i64 ithreshold = 0;
    double dthreshold = 0;
};

// Decision values and the memo of the other expressions' values.
struct Assignment {
    std::vector<Value> vals;
    std::vector<char> st;   // 0 to compute, 1 computing, 2 done
};

struct Solver;

struct Solution {
    Solver* s = nullptr;
    Assignment a;
    bool proven = false;     // the last solve proved its result (enumeration)
    int provenObjectives = 0;  // for that many objectives
};

struct Phase { Attrs attrs; };

struct Callback { int type; CallbackHook fn; void* userData; };

struct Solver {
    std::vector<Expr> exprs;
    std::vector<int> constraints;
    std::vector<Objective> objectives;
    std::map<std::string, int> names;
    std::vector<std::pair<unsigned, int>> typeMemo;   // (generation, type) of each expression
    unsigned typeGeneration = 1;                      // bumped when an operand changes
    int state = S_MODELING;
    Attrs params, stats;
    std::vector<std::unique_ptr<Phase>> phases;
    std::vector<Callback> callbacks;
    LogWriterHook logWriter = nullptr;
    void* logData = nullptr;
    Solution sol;
    std::vector<int> iis;
    std::set<std::shared_ptr<Buffer>> handedOut;  // buffers given to the caller live with the solver
    // Set at close.
    std::vector<int> decisions;
    std::vector<char> isDecision, usesArgument;
    std::vector<int> types;
    // Running work.
    bool stopRequested = false, interrupted = false, evaluationLimitReached = false;
    std::string interruptReason;
    void* exdata = nullptr;
    std::map<int, i64> evaluations;   // calls of each surrogate function in this solve
};

// Errors: report through the exception hook; the callers then return a neutral value.
void report(int code, const std::string& msg, const char* func);
bool checkIndex(Solver* s, int id, const char* func);
bool checkState(Solver* s, bool ok, const char* func);

// Running work: the outermost guard reports an interrupt when it ends.
struct RunGuard {
    Solver* s;
    Solver* previous;
    explicit RunGuard(Solver* s);
    ~RunGuard();
};

// Values (eval.cpp).
Value makeInt(i64 v);
Value makeBool(bool v);
Value makeDouble(double v);
Value makeUndef(int type);
Value makeList(int type, std::vector<Value> items, i64 domain = -1);
double num(const Value& v);
bool isNum(const Value& v);
std::string valueToString(const Value& v);
int exprType(Solver* s, int id);
int decisionOp(int op);
void prepare(Solver* s);
Value evaluate(Solver* s, Assignment& a, int id);
void resetMemo(Solver* s, Assignment& a);
std::string exprToString(Solver* s, int id);
std::string label(Solver* s, int id);
int functionOf(Solver* s, int id);

// Search and solution (solve.cpp).
Value defaultValue(Solver* s, int id);
void initSolution(Solver* s);
bool findFeasible(Solver* s, const std::vector<int>& constraints);
Attrs& attrsOf(Solver* s, int id);
void setAttr(Attrs& attrs, const std::string& name, int kind, i64 i, double d = 0, const std::string& str = "");
i64 attrLong(Attrs& attrs, const std::string& name);
double attrDouble(Attrs& attrs, const std::string& name);
std::string attrsToString(Attrs& attrs);
int copyString(const std::string& text, char* out, int size);
void closeModel(Solver* s, const char* func);

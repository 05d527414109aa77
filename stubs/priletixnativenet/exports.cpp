// Stand-in for the native black-box engine (libpriletixnativenet): the CSharp_bb_* entry points
// that src/lordefen/LordeFenIM.cs declares. An unmarked C# bool is a 4-byte int here; misuse is
// reported through the exception hook, then a neutral value is returned.
#include "blackbox.h"

#include <cstdio>

using namespace bb;

namespace {

Solver* solverOf(void* p, const char* fn) {
    if (!p) BB_FAIL(ApiError, "The solver is null.", fn);
    return static_cast<Solver*>(p);
}

Expr* exprOf(Solver* s, int id, const char* fn) {
    if (!s) return nullptr;
    if (id < 0 || id >= (int)s->exprs.size()) {
        BB_FAIL(ApiError, "Expression index " + std::to_string(id) + " is out of range.", fn);
        return nullptr;
    }
    return &s->exprs[id];
}

Expr* pointOf(Solver* s, int id, const char* fn) {
    Expr* e = exprOf(s, id, fn);
    if (e && e->kind != Point) {
        BB_FAIL(ApiError, "Index " + std::to_string(id) + " is not an evaluation point.", fn);
        return nullptr;
    }
    return e;
}

const Value* argumentOf(Solver* s, int id, int pos, const char* fn) {
    Expr* p = pointOf(s, id, fn);
    if (!p) return nullptr;
    if (pos < 0 || pos >= (int)p->args.size()) {
        BB_FAIL(ApiError, "Argument position " + std::to_string(pos) + " is out of range.", fn);
        return nullptr;
    }
    return &p->args[pos];
}

const Value* bufferValue(Solver* s, void* buffer, int pos, const char* fn) {
    if (!s) return nullptr;
    if (!buffer || buffer != s->buffer) {
        BB_FAIL(ApiError, "The buffer is not the one of the native call under way.", fn);
        return nullptr;
    }
    if (pos < 0 || pos >= (int)s->buffer->values.size()) {
        BB_FAIL(ApiError, "Buffer position " + std::to_string(pos) + " is out of range.", fn);
        return nullptr;
    }
    return &s->buffer->values[pos];
}

bool inState(Solver* s, bool ok, const char* expected, const char* fn) {
    if (!s) return false;
    if (!ok) BB_FAIL(ApiError, std::string("The solver must be ") + expected + ".", fn);
    return ok;
}

bool modeling(Solver* s, const char* fn) {
    return inState(s, s && s->state == Modeling, "in modeling state", fn);
}

bool notRunning(Solver* s, const char* fn) {
    return inState(s, s && s->state != Running, "not running", fn);
}

bool isInt(const Expr& e) {
    return e.kind == Bool || e.kind == Int || (e.kind == Const && e.value.type == IntValue);
}

bool isDouble(const Expr& e) {
    return e.kind == Float || e.kind == Call || (e.kind == Const && e.value.type == DoubleValue);
}

int addExpr(Solver* s, Expr e) {
    s->exprs.push_back(e);
    return (int)s->exprs.size() - 1;
}

// The value of an expression in the best point; constants have theirs from the start.
const Value* bestOf(Solver* s, int id, bool wantInt, const char* fn) {
    Expr* e = exprOf(s, id, fn);
    if (!e) return nullptr;
    if (e->kind == Const) return &e->value;
    if (wantInt ? !isInt(*e) : !isDouble(*e)) {
        BB_FAIL(ApiError, std::string("Expression ") + std::to_string(id) + " has no " + (wantInt ? "integer" : "double") + " value.", fn);
        return nullptr;
    }
    if (!s->hasBest || (e->kind == Call && id != s->objective)) {
        BB_FAIL(ApiError, "Expression " + std::to_string(id) + " has no value: no point has been evaluated for it.", fn);
        return nullptr;
    }
    return &e->best;
}

int setArgument(Solver* s, int id, int pos, const Value& v, const char* fn) {
    if (!notRunning(s, fn) || !argumentOf(s, id, pos, fn)) return 0;
    s->exprs[id].args[pos] = v;
    return 1;
}

int addArgument(Solver* s, int id, const Value& v, const char* fn) {
    if (!notRunning(s, fn)) return 0;
    Expr* p = pointOf(s, id, fn);
    if (p) p->args.push_back(v);
    return p != nullptr;
}

bool nonNegative(int v, const char* what, const char* fn) {
    if (v < 0) BB_FAIL(ApiError, std::string("The ") + what + " must not be negative.", fn);
    return v >= 0;
}

}  // namespace

extern "C" {

int CSharp_bb_buffer_size(void* solver, void* buffer) {
    Solver* s = solverOf(solver, __func__);
    if (!s) return 0;
    if (!buffer || buffer != s->buffer) {
        BB_FAIL(ApiError, "The buffer is not the one of the native call under way.", __func__);
        return 0;
    }
    return (int)s->buffer->values.size();
}

int CSharp_bb_buffer_is_bool(void* solver, void* buffer, int pos) {
    const Value* v = bufferValue(solverOf(solver, __func__), buffer, pos, __func__);
    return v && v->type == BoolValue;
}

int CSharp_bb_buffer_is_int(void* solver, void* buffer, int pos) {
    const Value* v = bufferValue(solverOf(solver, __func__), buffer, pos, __func__);
    return v && v->type != DoubleValue;
}

int CSharp_bb_buffer_is_double(void* solver, void* buffer, int pos) {
    const Value* v = bufferValue(solverOf(solver, __func__), buffer, pos, __func__);
    return v && v->type == DoubleValue;
}

int64_t CSharp_bb_buffer_get_int_value(void* solver, void* buffer, int pos) {
    const Value* v = bufferValue(solverOf(solver, __func__), buffer, pos, __func__);
    if (!v) return 0;
    if (v->type == DoubleValue) {
        BB_FAIL(ApiError, "Buffer value " + std::to_string(pos) + " is not an integer.", __func__);
        return 0;
    }
    return v->i;
}

double CSharp_bb_buffer_get_double_value(void* solver, void* buffer, int pos) {
    const Value* v = bufferValue(solverOf(solver, __func__), buffer, pos, __func__);
    if (!v) return 0;
    if (v->type != DoubleValue) {
        BB_FAIL(ApiError, "Buffer value " + std::to_string(pos) + " is not a double.", __func__);
        return 0;
    }
    return v->d;
}

int CSharp_bb_evaluation_point_is_argument_int(void* solver, int point, int pos) {
    const Value* v = argumentOf(solverOf(solver, __func__), point, pos, __func__);
    return v && v->type == IntValue;
}

int CSharp_bb_evaluation_point_is_argument_double(void* solver, int point, int pos) {
    const Value* v = argumentOf(solverOf(solver, __func__), point, pos, __func__);
    return v && v->type == DoubleValue;
}

int64_t CSharp_bb_evaluation_point_get_argument_int(void* solver, int point, int pos) {
    const Value* v = argumentOf(solverOf(solver, __func__), point, pos, __func__);
    if (!v) return 0;
    if (v->type != IntValue) {
        BB_FAIL(ApiError, "Argument " + std::to_string(pos) + " is not an integer.", __func__);
        return 0;
    }
    return v->i;
}

double CSharp_bb_evaluation_point_get_argument_double(void* solver, int point, int pos) {
    const Value* v = argumentOf(solverOf(solver, __func__), point, pos, __func__);
    if (!v) return 0;
    if (v->type != DoubleValue) {
        BB_FAIL(ApiError, "Argument " + std::to_string(pos) + " is not a double.", __func__);
        return 0;
    }
    return v->d;
}

double CSharp_bb_evaluation_point_get_returned_value(void* solver, int point, int index) {
    Expr* p = pointOf(solverOf(solver, __func__), point, __func__);
    if (!p) return 0;
    if (index != 0) {
        BB_FAIL(ApiError, "A point has one returned value, at index 0.", __func__);
        return 0;
    }
    if (!p->hasReturned) {
        BB_FAIL(ApiError, "The evaluation point has no returned value.", __func__);
        return 0;
    }
    return p->returned;
}

void CSharp_bb_evaluation_point_add_argument_int(void* solver, int point, int64_t value) {
    Value v;
    v.i = value;
    addArgument(solverOf(solver, __func__), point, v, __func__);
}

void CSharp_bb_evaluation_point_add_argument_double(void* solver, int point, double value) {
    Value v;
    v.type = DoubleValue;
    v.d = value;
    addArgument(solverOf(solver, __func__), point, v, __func__);
}

void CSharp_bb_evaluation_point_set_argument_int(void* solver, int point, int pos, int64_t value) {
    Value v;
    v.i = value;
    setArgument(solverOf(solver, __func__), point, pos, v, __func__);
}

void CSharp_bb_evaluation_point_set_argument_double(void* solver, int point, int pos, double value) {
    Value v;
    v.type = DoubleValue;
    v.d = value;
    setArgument(solverOf(solver, __func__), point, pos, v, __func__);
}

void CSharp_bb_evaluation_point_set_returned_value(void* solver, int point, double value) {
    Solver* s = solverOf(solver, __func__);
    if (!notRunning(s, __func__)) return;
    Expr* p = pointOf(s, point, __func__);
    if (!p) return;
    p->hasReturned = true;
    p->returned = value;
}

void* CSharp_bb_create_solver() {
    return new Solver();
}

void CSharp_bb_delete_solver(void* solver) {
    delete static_cast<Solver*>(solver);
}

int CSharp_bb_get_state(void* solver) {
    Solver* s = solverOf(solver, __func__);
    return s ? s->state : Modeling;
}

void CSharp_bb_solve(void* solver) {
    Solver* s = solverOf(solver, __func__);
    if (inState(s, s && s->state == Stopped, "closed and not running", __func__)) solve(s);
}

// Outside a solve there is nothing to stop.
void CSharp_bb_stop(void* solver) {
    Solver* s = solverOf(solver, __func__);
    if (s && s->state == Running) s->stopRequested = true;
}

int CSharp_bb_create_int_constant(void* solver, int64_t value) {
    Solver* s = solverOf(solver, __func__);
    if (!modeling(s, __func__)) return -1;
    Expr e;
    e.kind = Const;
    e.value.i = value;
    return addExpr(s, e);
}

int CSharp_bb_create_double_constant(void* solver, double value) {
    Solver* s = solverOf(solver, __func__);
    if (!modeling(s, __func__)) return -1;
    Expr e;
    e.kind = Const;
    e.value.type = DoubleValue;
    e.value.d = value;
    return addExpr(s, e);
}

int CSharp_bb_create_expression(void* solver, int op) {
    Solver* s = solverOf(solver, __func__);
    if (!modeling(s, __func__)) return -1;
    if (op != Bool && op != Int && op != Float && op != Call) {
        BB_FAIL(ApiError, "Operator " + std::to_string(op) + " cannot be created as an expression.", __func__);
        return -1;
    }
    Expr e;
    e.kind = (Kind)op;
    return addExpr(s, e);
}

int CSharp_bb_create_native_function(void* solver, NativeHook hook, void* userdata) {
    Solver* s = solverOf(solver, __func__);
    if (!modeling(s, __func__)) return -1;
    if (!hook) {
        BB_FAIL(ApiError, "The native function hook is null.", __func__);
        return -1;
    }
    Expr e;
    e.kind = NativeFunction;
    e.hook = hook;
    e.userdata = userdata;
    return addExpr(s, e);
}

int CSharp_bb_create_evaluation_point(void* solver, int expr) {
    Solver* s = solverOf(solver, __func__);
    if (!notRunning(s, __func__)) return -1;
    Expr* target = exprOf(s, expr, __func__);
    if (!target) return -1;
    if (target->kind != NativeFunction && target->kind != Call) {
        BB_FAIL(ApiError, "An evaluation point is made for a native function or a Call.", __func__);
        return -1;
    }
    Expr e;
    e.kind = Point;
    e.target = expr;
    return addExpr(s, e);
}

void CSharp_bb_add_objective(void* solver, int expr, int direction) {
    Solver* s = solverOf(solver, __func__);
    if (!modeling(s, __func__)) return;
    Expr* e = exprOf(s, expr, __func__);
    if (!e) return;
    if (e->kind != Call) {
        BB_FAIL(ModelError, "The objective must be a Call.", __func__);
    } else if (s->objective >= 0) {
        BB_FAIL(ModelError, "The model already has an objective.", __func__);
    } else if (direction != 0 && direction != 1) {
        BB_FAIL(ApiError, "Unknown objective direction " + std::to_string(direction) + ".", __func__);
    } else {
        s->objective = expr;
        s->direction = direction;
    }
}

void CSharp_bb_close(void* solver) {
    Solver* s = solverOf(solver, __func__);
    if (!modeling(s, __func__)) return;
    if (s->objective < 0) {
        BB_FAIL(ModelError, "The model has no objective.", __func__);
        return;
    }
    if (s->exprs[s->objective].operands.empty()) {
        BB_FAIL(ModelError, "The objective Call has no native function.", __func__);
        return;
    }
    for (const Expr& e : s->exprs) {
        if ((e.kind == Int || e.kind == Float) && e.operands.size() != 2) {
            BB_FAIL(ModelError, "A decision lacks its bounds.", __func__);
            return;
        }
    }
    s->state = Stopped;
}

int CSharp_bb_is_closed(void* solver) {
    Solver* s = solverOf(solver, __func__);
    return s && s->state != Modeling;
}

// Int and Float take their two bounds as constants of their type; a Call takes its native
// function, then its arguments (decisions or constants).
void CSharp_bb_expr_add_operand(void* solver, int expr, int operand) {
    Solver* s = solverOf(solver, __func__);
    if (!modeling(s, __func__)) return;
    Expr* e = exprOf(s, expr, __func__);
    Expr* op = exprOf(s, operand, __func__);
    if (!e || !op) return;
    const char* error = nullptr;
    if (e->kind == Int || e->kind == Float) {
        bool typed = op->kind == Const && (e->kind == Int ? op->value.type == IntValue : op->value.type == DoubleValue);
        if (!typed) error = "The bounds of a decision are constants of its type.";
        else if (e->operands.size() == 2) error = "A decision has two bounds.";
        else if (e->operands.size() == 1
                 && (e->kind == Int ? s->exprs[e->operands[0]].value.i > op->value.i
                                    : s->exprs[e->operands[0]].value.d > op->value.d))
            error = "The lower bound of a decision is above its upper bound.";
    } else if (e->kind == Call) {
        if (e->operands.empty() && op->kind != NativeFunction) error = "The first operand of a Call is a native function.";
        else if (!e->operands.empty() && op->kind != Bool && op->kind != Int && op->kind != Float && op->kind != Const)
            error = "The arguments of a Call are decisions or constants.";
    } else {
        error = "This expression takes no operands.";
    }
    if (error) BB_FAIL(ModelError, error, __func__);
    else e->operands.push_back(operand);
}

void CSharp_bb_set_seed(void* solver, int seed) {
    Solver* s = solverOf(solver, __func__);
    if (notRunning(s, __func__)) s->seed = seed;
}

int CSharp_bb_get_seed(void* solver) {
    Solver* s = solverOf(solver, __func__);
    return s ? s->seed : 0;
}

void CSharp_bb_set_time_limit(void* solver, int limit) {
    Solver* s = solverOf(solver, __func__);
    if (notRunning(s, __func__) && nonNegative(limit, "time limit", __func__)) s->timeLimit = limit;
}

int CSharp_bb_get_time_limit(void* solver) {
    Solver* s = solverOf(solver, __func__);
    return s ? s->timeLimit : 0;
}

void CSharp_bb_set_evaluation_limit(void* solver, int limit) {
    Solver* s = solverOf(solver, __func__);
    if (notRunning(s, __func__) && nonNegative(limit, "evaluation limit", __func__)) s->evaluationLimit = limit;
}

int CSharp_bb_get_evaluation_limit(void* solver) {
    Solver* s = solverOf(solver, __func__);
    return s ? s->evaluationLimit : 0;
}

void CSharp_bb_set_objective_bound(void* solver, double bound) {
    Solver* s = solverOf(solver, __func__);
    if (!notRunning(s, __func__)) return;
    s->hasBound = true;
    s->bound = bound;
}

int64_t CSharp_bb_expr_get_int_value(void* solver, int expr) {
    const Value* v = bestOf(solverOf(solver, __func__), expr, true, __func__);
    if (v && v->type == DoubleValue) {
        BB_FAIL(ApiError, "Expression " + std::to_string(expr) + " has no integer value.", __func__);
        return 0;
    }
    return v ? v->i : 0;
}

double CSharp_bb_expr_get_double_value(void* solver, int expr) {
    const Value* v = bestOf(solverOf(solver, __func__), expr, false, __func__);
    if (v && v->type != DoubleValue) {
        BB_FAIL(ApiError, "Expression " + std::to_string(expr) + " has no double value.", __func__);
        return 0;
    }
    return v ? v->d : 0;
}

void CSharp_bb_set_exception_callback(ExceptionHook hook, void* userdata) {
    (void)userdata;  // the hook takes no user data
    exceptionHook = hook;
}

int CSharp_bb_major_version() {
    return 13;
}

int CSharp_bb_minor_version() {
    return 0;
}

int CSharp_bb_version(char* buffer, int size) {
    const char* version = "13.0";
    if (buffer && size > 0) std::snprintf(buffer, size, "%s", version);
    return (int)std::char_traits<char>::length(version);
}

// A native function threw: a running solve stops and reports it once it has ended.
void CSharp_bb_interrupt(void* solver, const char* message) {
    Solver* s = solverOf(solver, __func__);
    if (!s) return;
    std::string msg = message ? message : "";
    if (s->state != Running) {
        BB_FAIL(CallbackError, msg, __func__);
        return;
    }
    s->interrupted = true;
    s->interruptMessage = msg;
}

int CSharp_bb_expr_is_bool(void* solver, int expr) {
    Expr* e = exprOf(solverOf(solver, __func__), expr, __func__);
    return e && e->kind == Bool;
}

int CSharp_bb_expr_is_int(void* solver, int expr) {
    Expr* e = exprOf(solverOf(solver, __func__), expr, __func__);
    return e && isInt(*e);
}

int CSharp_bb_expr_is_double(void* solver, int expr) {
    Expr* e = exprOf(solverOf(solver, __func__), expr, __func__);
    return e && isDouble(*e);
}

int CSharp_bb_check_paused_or_stopped(void* solver) {
    Solver* s = solverOf(solver, __func__);
    return inState(s, s && (s->state == Paused || s->state == Stopped), "paused or stopped", __func__);
}

int CSharp_bb_check_not_running(void* solver) {
    return notRunning(solverOf(solver, __func__), __func__);
}

int CSharp_bb_expr_check_index(void* solver, int expr) {
    return exprOf(solverOf(solver, __func__), expr, __func__) != nullptr;
}

}  // extern "C"

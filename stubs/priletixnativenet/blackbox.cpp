// Stand-in for the native black-box engine (libpriletixnativenet): error reporting and the solve.
#include "blackbox.h"

#include <chrono>
#include <cmath>
#include <cstring>
#include <random>

namespace bb {

ExceptionHook exceptionHook = nullptr;

void fail(int code, const std::string& msg, const char* file, const char* func, int line) {
    const char* slash = std::strrchr(file, '/');
    if (exceptionHook) exceptionHook(code, msg.c_str(), slash ? slash + 1 : file, func, line);
}

namespace {

Value intValue(ValueType type, int64_t v) {
    Value value;
    value.type = type;
    value.i = v;
    return value;
}

Value doubleValue(double v) {
    Value value;
    value.type = DoubleValue;
    value.d = v;
    return value;
}

int64_t lowerInt(const Solver* s, const Expr& e) {
    return e.kind == Bool ? 0 : s->exprs[e.operands[0]].value.i;
}

int64_t upperInt(const Solver* s, const Expr& e) {
    return e.kind == Bool ? 1 : s->exprs[e.operands[1]].value.i;
}

void setLowerBounds(Solver* s) {
    for (Expr& e : s->exprs) {
        if (e.kind == Float) e.value = doubleValue(s->exprs[e.operands[0]].value.d);
        else if (e.kind == Bool || e.kind == Int) e.value = intValue(e.kind == Bool ? BoolValue : IntValue, lowerInt(s, e));
    }
}

void setRandomPoint(Solver* s, std::mt19937_64& rng) {
    for (Expr& e : s->exprs) {
        if (e.kind == Float) {
            double lb = s->exprs[e.operands[0]].value.d, ub = s->exprs[e.operands[1]].value.d;
            e.value = doubleValue(std::uniform_real_distribution<double>(lb, ub)(rng));
        } else if (e.kind == Bool || e.kind == Int) {
            std::uniform_int_distribution<int64_t> dist(lowerInt(s, e), upperInt(s, e));
            e.value = intValue(e.kind == Bool ? BoolValue : IntValue, dist(rng));
        }
    }
}

// Gives the call's decisions the point's arguments; false, after reporting, when they do not fit.
bool setPoint(Solver* s, const Expr& call, const Expr& point) {
    const char* fn = "solve";
    if (point.args.size() + 1 != call.operands.size()) {
        BB_FAIL(ModelError, "An evaluation point has " + std::to_string(point.args.size()) + " arguments; the function takes " + std::to_string(call.operands.size() - 1) + ".", fn);
        return false;
    }
    for (size_t k = 0; k < point.args.size(); k++) {
        Expr& d = s->exprs[call.operands[k + 1]];
        const Value& a = point.args[k];
        if (d.kind == Const) continue;
        if (d.kind == Float) {
            double v = a.type == DoubleValue ? a.d : (double)a.i;
            if (v < s->exprs[d.operands[0]].value.d || v > s->exprs[d.operands[1]].value.d) {
                BB_FAIL(ModelError, "Argument " + std::to_string(k) + " of an evaluation point is out of its decision's bounds.", fn);
                return false;
            }
            d.value = doubleValue(v);
        } else {
            if (a.type == DoubleValue) {
                BB_FAIL(ModelError, "Argument " + std::to_string(k) + " of an evaluation point must be an integer.", fn);
                return false;
            }
            if (a.i < lowerInt(s, d) || a.i > upperInt(s, d)) {
                BB_FAIL(ModelError, "Argument " + std::to_string(k) + " of an evaluation point is out of its decision's bounds.", fn);
                return false;
            }
            d.value = intValue(d.kind == Bool ? BoolValue : IntValue, a.i);
        }
    }
    return true;
}

double callFunction(Solver* s, const Expr& call) {
    Buffer buffer;
    for (size_t k = 1; k < call.operands.size(); k++) buffer.values.push_back(s->exprs[call.operands[k]].value);
    const Expr& function = s->exprs[call.operands[0]];
    s->buffer = &buffer;
    double v = function.hook(s, &buffer, function.userdata);
    s->buffer = nullptr;
    return v;
}

// Keeps the evaluated point when it is the first or better for the objective's direction.
void keep(Solver* s, double v) {
    double best = s->exprs[s->objective].best.d;
    if (s->hasBest && !std::isnan(best) && !(s->direction == 0 ? v < best : v > best)) return;
    for (Expr& e : s->exprs) e.best = e.value;
    s->exprs[s->objective].best = doubleValue(v);
    s->hasBest = true;
}

bool boundReached(const Solver* s) {
    if (!s->hasBound || !s->hasBest) return false;
    double best = s->exprs[s->objective].best.d;
    return s->direction == 0 ? best <= s->bound : best >= s->bound;
}

}  // namespace

void solve(Solver* s) {
    Expr& call = s->exprs[s->objective];
    int function = call.operands[0];
    s->state = Running;
    s->stopRequested = s->interrupted = s->hasBest = false;
    std::mt19937_64 rng((uint64_t)s->seed);
    auto start = std::chrono::steady_clock::now();
    int evaluations = 0;
    auto done = [&]() {
        std::chrono::duration<double> elapsed = std::chrono::steady_clock::now() - start;
        bool limited = s->evaluationLimit > 0 || s->timeLimit > 0;
        return s->stopRequested || s->interrupted || boundReached(s)
            || (s->evaluationLimit > 0 && evaluations >= s->evaluationLimit)
            || (s->timeLimit > 0 && elapsed.count() >= s->timeLimit)
            || (!limited && evaluations >= EvaluationBudget);
    };

    setLowerBounds(s);
    // The user's points first: a point with a returned value is a known evaluation; one
    // without gets the function's value as its returned value.
    for (size_t i = 0; i < s->exprs.size() && !done(); i++) {
        Expr& point = s->exprs[i];
        if (point.kind != Point || (point.target != function && point.target != s->objective)) continue;
        if (!setPoint(s, call, point)) continue;
        double v = point.hasReturned ? point.returned : callFunction(s, call);
        if (s->interrupted) break;
        point.hasReturned = true;
        point.returned = v;
        evaluations++;
        keep(s, v);
    }
    while (!done()) {
        setRandomPoint(s, rng);
        double v = callFunction(s, call);
        if (s->interrupted) break;
        evaluations++;
        keep(s, v);
    }
    s->state = Stopped;
    if (s->interrupted) BB_FAIL(CallbackError, s->interruptMessage, "solve");
}

}  // namespace bb

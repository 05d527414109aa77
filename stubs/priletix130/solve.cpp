// Stand-in for the native optimization engine that priletix calls (libpriletix130.so): close,
// the best solution, buffers, evaluation points and the search. See stub.h.
#include "stub.h"

#include <chrono>
#include <climits>
#include <cmath>
#include <cstdio>
#include <random>

// Iterations of a phase that has neither a time nor an iteration limit.
static const i64 ITERATION_BUDGET = 100000;
// Largest product of the domain sizes that the search enumerates.
static const i64 ENUMERATION_SIZE = 100000;

typedef std::chrono::steady_clock Clock;

static bool truth(const Value& v) { return !v.undef && isNum(v) && num(v) != 0; }

static i64 intOperand(Solver* s, int id, int k)
{
    Expr& c = s->exprs[s->exprs[id].ops[k]];
    return c.isDouble ? (i64)c.dval : c.ival;
}

static double doubleOperand(Solver* s, int id, int k)
{
    Expr& c = s->exprs[s->exprs[id].ops[k]];
    return c.isDouble ? c.dval : (double)c.ival;
}

Value defaultValue(Solver* s, int id)
{
    switch (s->exprs[id].op) {
    case O_BOOL: return makeBool(false);
    case O_INT: return makeInt(intOperand(s, id, 0));
    case O_FLOAT: return makeDouble(doubleOperand(s, id, 0));
    case O_LIST: case O_SET: return makeList(T_COLL, {}, intOperand(s, id, 0));
    }
    Value v;
    v.type = T_INTERVAL;
    v.itv = {intOperand(s, id, 0), intOperand(s, id, 0)};
    return v;
}

void initSolution(Solver* s)
{
    Assignment& a = s->sol.a;
    a.vals.resize(s->exprs.size());
    for (int d : s->decisions) {
        Value dv = defaultValue(s, d);
        if (a.vals[d].type != dv.type || (dv.buf && !a.vals[d].buf))
            a.vals[d] = dv;
    }
    resetMemo(s, a);
    s->sol.proven = false;
}

// A decision takes constant bounds; the model has no cycle.
static bool validate(Solver* s, const char* func)
{
    for (int id = 0; id < (int)s->exprs.size(); id++) {
        Expr& e = s->exprs[id];
        if (!decisionOp(e.op) || e.op == O_BOOL)
            continue;
        size_t need = e.op == O_LIST || e.op == O_SET ? 1 : 2;
        bool ok = e.ops.size() == need;
        for (size_t k = 0; ok && k < need; k++)
            ok = s->exprs[e.ops[k]].op == O_CONST && (e.op == O_FLOAT || !s->exprs[e.ops[k]].isDouble);
        ok = ok && (need == 1 ? intOperand(s, id, 0) >= 0
                    : e.op == O_FLOAT ? doubleOperand(s, id, 0) <= doubleOperand(s, id, 1)
                                      : intOperand(s, id, 0) <= intOperand(s, id, 1));
        if (!ok) {
            report(E_MODEL, "Decision " + label(s, id) + " needs constant bounds in order", func);
            return false;
        }
    }
    std::vector<char> color(s->exprs.size(), 0);
    for (int root = 0; root < (int)s->exprs.size(); root++) {
        if (color[root])
            continue;
        std::vector<std::pair<int, size_t>> stack = {{root, 0}};
        color[root] = 1;
        while (!stack.empty()) {
            auto& [id, k] = stack.back();
            if (k == s->exprs[id].ops.size()) {
                color[id] = 2;
                stack.pop_back();
                continue;
            }
            int o = s->exprs[id].ops[k++];
            if (color[o] == 1) {
                report(E_MODEL, "Expression " + label(s, o) + " is its own operand", func);
                return false;
            }
            if (!color[o]) {
                color[o] = 1;
                stack.push_back({o, 0});
            }
        }
    }
    return true;
}

void closeModel(Solver* s, const char* func)
{
    if (!checkState(s, s->state == S_MODELING, func) || !validate(s, func))
        return;
    prepare(s);
    initSolution(s);
    s->state = S_STOPPED;
}

// Search.

struct Score {
    int violated = 0;
    std::vector<double> obj;   // minimized
};

static int compare(const Score& x, const Score& y)
{
    if (x.violated != y.violated)
        return x.violated < y.violated ? -1 : 1;
    for (size_t k = 0; k < x.obj.size(); k++)
        if (x.obj[k] != y.obj[k])
            return x.obj[k] < y.obj[k] ? -1 : 1;
    return 0;
}

struct Run {
    Solver* s;
    std::vector<int> constraints;
    int nobj = 0;
    bool full;            // a solve: callbacks, log lines, statistics, published solutions
    std::mt19937_64 rng;
    Clock::time_point start = Clock::now(), lastTick = start, lastDisplay = start;
    i64 iterations = 0, sinceTick = 0, moves = 0, accepted = 0, improving = 0, rejected = 0, infeasible = 0;
    FILE* logFile = nullptr;
    Assignment best;
    Score bestScore;
};

static Score score(Run& r, Assignment& a)
{
    Score sc;
    for (int c : r.constraints)
        sc.violated += !truth(evaluate(r.s, a, c));
    for (int k = 0; k < r.nobj; k++) {
        Objective& o = r.s->objectives[k];
        Value v = evaluate(r.s, a, o.expr);
        bool ok = !v.undef && isNum(v);
        sc.violated += !ok;
        sc.obj.push_back(!ok ? 0 : o.dir ? -num(v) : num(v));
    }
    return sc;
}

static double seconds(Clock::time_point since) { return std::chrono::duration<double>(Clock::now() - since).count(); }

static void fire(Solver* s, int type)
{
    std::vector<Callback> callbacks = s->callbacks;
    for (auto& c : callbacks) {
        if (c.type != type || s->interrupted)
            continue;
        s->state = S_PAUSED;
        c.fn(s, type, c.userData);
        s->state = S_RUNNING;
    }
}

static void logLine(Run& r, const std::string& line)
{
    Solver* s = r.s;
    std::string text = line + "\n";
    if (attrLong(s->params, "verbosity") > 0 && s->logWriter)
        s->logWriter(s, text.data(), (int)text.size(), s->logData);
    if (r.logFile)
        fputs(text.c_str(), r.logFile);
    fire(s, CB_DISPLAY);
}

static std::string progress(Run& r)
{
    std::string text = std::to_string(r.iterations) + " iterations, " + std::to_string(r.bestScore.violated) +
                       " violated";
    for (auto& o : r.s->objectives)
        text += ", " + label(r.s, o.expr) + " = " + valueToString(evaluate(r.s, r.best, o.expr));
    return text;
}

static void publish(Run& r)
{
    if (!r.full)
        return;
    for (int d : r.s->decisions)
        r.s->sol.a.vals[d] = r.best.vals[d];
    resetMemo(r.s, r.s->sol.a);
}

// Every objective that has a threshold has reached it, in a feasible solution.
static bool thresholdsReached(Run& r)
{
    bool any = false;
    if (r.bestScore.violated)
        return false;
    for (auto& o : r.s->objectives) {
        if (!o.thresholdSet)
            continue;
        any = true;
        Value v = evaluate(r.s, r.best, o.expr);
        double t = o.thresholdInt ? (double)o.ithreshold : o.dthreshold;
        if (v.undef || (o.dir ? num(v) < t : num(v) > t))
            return false;
    }
    return any;
}

static bool enumerable(Solver* s)
{
    i64 size = 1;
    for (int d : s->decisions) {
        Expr& e = s->exprs[d];
        if (e.op != O_BOOL && e.op != O_INT)
            return false;
        double width = e.op == O_BOOL ? 2 : (double)intOperand(s, d, 1) - (double)intOperand(s, d, 0) + 1;
        if (width * size > ENUMERATION_SIZE)
            return false;
        size *= (i64)width;
    }
    return true;
}

static void mutate(Run& r, Assignment& a)
{
    Solver* s = r.s;
    int d = s->decisions[r.rng() % s->decisions.size()];
    Value& v = a.vals[d];
    auto uniform = [&](i64 lo, i64 hi) { return std::uniform_int_distribution<i64>(lo, hi)(r.rng); };
    auto real = [&](double lo, double hi) { return std::uniform_real_distribution<double>(lo, hi)(r.rng); };
    switch (s->exprs[d].op) {
    case O_BOOL:
        v = makeBool(!v.i);
        break;
    case O_INT: {
        i64 lo = intOperand(s, d, 0), hi = intOperand(s, d, 1);
        v = makeInt(r.rng() % 2 ? uniform(lo, hi) : std::min(hi, std::max(lo, v.i + (r.rng() % 2 ? 1 : -1))));
        break;
    }
    case O_FLOAT: {
        double lo = doubleOperand(s, d, 0), hi = doubleOperand(s, d, 1);
        double step = (hi - lo) * std::pow(10.0, -(double)(1 + r.rng() % 4)) * real(-1, 1);
        v = makeDouble(r.rng() % 2 ? real(lo, hi) : std::min(hi, std::max(lo, v.d + step)));
        break;
    }
    case O_LIST: case O_SET: {
        std::vector<Value> items = v.buf->items;
        i64 n = v.buf->domain;
        i64 value = n > 0 ? uniform(0, n - 1) : 0;
        size_t at = 0;
        while (at < items.size() && items[at].i != value)
            at++;
        bool list = s->exprs[d].op == O_LIST;
        if (list && items.size() >= 2 && r.rng() % 2)
            std::swap(items[uniform(0, items.size() - 1)], items[uniform(0, items.size() - 1)]);
        else if (at < items.size())
            items.erase(items.begin() + at);
        else if (n > 0)
            items.insert(items.begin() + (list ? uniform(0, items.size()) : items.size()), makeInt(value));
        v = makeList(T_COLL, items, n);
        break;
    }
    case O_INTERVAL: {
        i64 lo = intOperand(s, d, 0), hi = intOperand(s, d, 1);
        v.itv.start = uniform(lo, hi);
        v.itv.end = uniform(v.itv.start, hi);
        break;
    }
    }
    resetMemo(s, a);
}

// One step of either search: counts the move and keeps the candidate when not worse.
static void consider(Run& r, Assignment& cand, Assignment& cur, Score& curScore)
{
    Score sc = score(r, cand);
    r.iterations++;
    r.moves++;
    r.infeasible += sc.violated > 0;
    if (compare(sc, curScore) <= 0) {
        r.accepted++;
        cur = cand;
        curScore = sc;
        if (compare(sc, r.bestScore) < 0) {
            r.improving++;
            r.best = cand;
            r.bestScore = sc;
            publish(r);
        }
    } else {
        r.rejected++;
    }
    if (!r.full)
        return;
    Solver* s = r.s;
    if (++r.sinceTick >= attrLong(s->params, "iterationBetweenTicks") ||
        seconds(r.lastTick) >= attrDouble(s->params, "timeBetweenTicks")) {
        r.sinceTick = 0;
        r.lastTick = Clock::now();
        fire(s, CB_TICKED);
    }
    if (seconds(r.lastDisplay) >= attrDouble(s->params, "timeBetweenDisplays")) {
        r.lastDisplay = Clock::now();
        logLine(r, progress(r));
    }
}

// Runs one phase from the best assignment; true when it has proved its result.
static bool runPhase(Run& r, i64 iterationLimit, double timeLimit)
{
    Solver* s = r.s;
    Clock::time_point phaseStart = Clock::now();
    i64 first = r.iterations;
    auto stop = [&]() {
        return s->stopRequested || s->interrupted || s->evaluationLimitReached ||
               r.iterations - first >= iterationLimit || (timeLimit > 0 && seconds(phaseStart) >= timeLimit) ||
               thresholdsReached(r);
    };
    Assignment cur = r.best;
    Score curScore = r.bestScore;
    if (!enumerable(s)) {
        while (!stop()) {
            if (r.nobj == 0 && r.bestScore.violated == 0)
                return true;
            if (s->decisions.empty())
                return false;
            Assignment cand = cur;
            mutate(r, cand);
            consider(r, cand, cur, curScore);
        }
        return false;
    }
    Assignment a = r.best;
    for (int d : s->decisions)
        a.vals[d] = s->exprs[d].op == O_BOOL ? makeBool(false) : makeInt(intOperand(s, d, 0));
    while (true) {
        if (r.nobj == 0 && r.bestScore.violated == 0)
            return true;
        if (stop())
            return false;
        resetMemo(s, a);
        consider(r, a, cur, curScore);
        size_t k = 0;
        for (; k < s->decisions.size(); k++) {
            int d = s->decisions[k];
            i64 hi = s->exprs[d].op == O_BOOL ? 1 : intOperand(s, d, 1);
            if (a.vals[d].i < hi) {
                a.vals[d].i++;
                break;
            }
            a.vals[d].i = s->exprs[d].op == O_BOOL ? 0 : intOperand(s, d, 0);
        }
        if (k == s->decisions.size())
            return !s->evaluationLimitReached;   // an assignment past the limit was not evaluated
    }
}

static void startRun(Run& r, Solver* s, const std::vector<int>& constraints, int nobj, bool full)
{
    r.s = s;
    r.constraints = constraints;
    r.nobj = nobj;
    r.full = full;
    r.rng.seed((unsigned long long)attrLong(s->params, "seed"));
    r.best = s->sol.a;
    resetMemo(s, r.best);
    r.bestScore = score(r, r.best);
}

bool findFeasible(Solver* s, const std::vector<int>& constraints)
{
    Run r;
    startRun(r, s, constraints, 0, false);
    i64 limit = attrLong(s->params, "iterationLimit");
    runPhase(r, limit == LLONG_MAX ? ITERATION_BUDGET : limit, attrDouble(s->params, "timeLimit"));
    return r.bestScore.violated == 0;
}

static void setStatistics(Run& r)
{
    Attrs& st = r.s->stats;
    setAttr(st, "runningTime", A_INT, (i64)seconds(r.start));
    setAttr(st, "nbIterations", A_LONG, r.iterations);
    const char* names[] = {"Moves", "AcceptedMoves", "ImprovingMoves", "RejectedMoves", "InfeasibleMoves"};
    i64 counts[] = {r.moves, r.accepted, r.improving, r.rejected, r.infeasible};
    for (int k = 0; k < 5; k++) {
        setAttr(st, std::string("nb") + names[k], A_LONG, counts[k]);
        if (k)
            setAttr(st, std::string("percent") + names[k], A_DOUBLE, 0, r.moves ? 100.0 * counts[k] / r.moves : 0);
    }
    setAttr(st, "info", A_STRING, 0, 0,
            std::to_string(r.iterations) + " iterations, " + std::to_string(r.moves) + " moves, " +
                std::to_string(r.accepted) + " accepted, " + std::to_string(r.improving) + " improving, " +
                std::to_string(r.rejected) + " rejected, " + std::to_string(r.infeasible) + " infeasible");
}

// Best solution: status, values and bounds.

static bool ready(Solution* sol, int id, const char* func)
{
    Solver* s = sol->s;
    return checkState(s, s->state == S_PAUSED || s->state == S_STOPPED, func) && checkIndex(s, id, func);
}

static bool typed(Solver* s, int id, int types, const char* func)
{
    if (exprType(s, id) & types)
        return true;
    report(E_API, "Expression " + label(s, id) + " does not have the expected type", func);
    return false;
}

static Value valueOf(Solution* sol, int id)
{
    RunGuard guard(sol->s);
    Value v = evaluate(sol->s, sol->a, id);
    if (sol->s->interrupted)   // a managed function threw: keep none of the values computed
        resetMemo(sol->s, sol->a);
    return v;
}

static bool feasible(Solution* sol)
{
    Solver* s = sol->s;
    for (int c : s->constraints)
        if (!truth(valueOf(sol, c)))
            return false;
    for (auto& o : s->objectives)
        if (valueOf(sol, o.expr).undef)
            return false;
    return true;
}

static Objective* boundOf(Solution* sol, int pos, int type, const char* func)
{
    Solver* s = sol->s;
    if (!checkState(s, s->state == S_PAUSED || s->state == S_STOPPED, func))
        return nullptr;
    if (pos < 0 || pos >= (int)s->objectives.size()) {
        report(E_API, "Objective index " + std::to_string(pos) + " out of range", func);
        return nullptr;
    }
    return typed(s, s->objectives[pos].expr, type, func) ? &s->objectives[pos] : nullptr;
}

static bool provenAt(Solution* sol, int pos) { return sol->proven && pos < sol->provenObjectives && feasible(sol); }

// A decision that the caller sets, with the operator it must have.
static bool settable(Solution* sol, int id, std::initializer_list<int> ops, const char* func)
{
    Solver* s = sol->s;
    if (!checkState(s, s->state == S_STOPPED, func) || !checkIndex(s, id, func))
        return false;
    for (int op : ops)
        if (s->exprs[id].op == op)
            return true;
    report(E_API, "Expression " + label(s, id) + " is not a decision of this kind", func);
    return false;
}

static void changed(Solution* sol)
{
    resetMemo(sol->s, sol->a);
    sol->proven = false;
}

static void outOfDomain(Solver* s, int id, const char* func)
{
    report(E_API, "Value out of the domain of decision " + label(s, id), func);
}

static Buffer* handOut(Solver* s, const std::shared_ptr<Buffer>& buffer)
{
    s->handedOut.insert(buffer);
    return buffer.get();
}

static const Value* item(Buffer* b, int pos, int types, const char* func)
{
    if (pos < 0 || pos >= (int)b->items.size()) {
        report(E_API, "Buffer position " + std::to_string(pos) + " out of range", func);
        return nullptr;
    }
    if (!(b->items[pos].type & types)) {
        report(E_API, "Buffer value at " + std::to_string(pos) + " does not have the expected type", func);
        return nullptr;
    }
    return &b->items[pos];
}

extern "C" {

void ls_solve(Solver* s)
{
    if (!checkState(s, s->state == S_STOPPED, "ls_solve"))
        return;
    RunGuard guard(s);
    s->state = S_RUNNING;
    s->stopRequested = s->evaluationLimitReached = false;
    s->evaluations.clear();
    Run r;
    startRun(r, s, s->constraints, (int)s->objectives.size(), true);
    std::string path = s->params.m["logFile"].s;
    if (!path.empty())
        r.logFile = fopen(path.c_str(), "w");
    logLine(r, "Model: " + std::to_string(s->exprs.size()) + " expressions, " + std::to_string(s->decisions.size()) +
                   " decisions, " + std::to_string(s->constraints.size()) + " constraints, " +
                   std::to_string(s->objectives.size()) + " objectives");
    std::vector<Attrs> phases;
    for (auto& p : s->phases)
        phases.push_back(p->attrs);
    if (phases.empty()) {
        phases.emplace_back();
        setAttr(phases[0], "timeLimit", A_INT, attrLong(s->params, "timeLimit"));
        setAttr(phases[0], "iterationLimit", A_LONG, attrLong(s->params, "iterationLimit"));
        setAttr(phases[0], "optimizedObjective", A_INT, (i64)s->objectives.size() - 1);
        setAttr(phases[0], "enabled", A_BOOL, 1);
    }
    bool proven = false;
    s->sol.provenObjectives = 0;
    s->sol.proven = false;
    for (size_t k = 0; k < phases.size() && !s->stopRequested && !s->interrupted; k++) {
        Attrs& p = phases[k];
        if (!attrLong(p, "enabled"))
            continue;
        i64 last = (i64)s->objectives.size() - 1;
        r.nobj = (int)std::min(last, std::max<i64>(0, attrLong(p, "optimizedObjective"))) + 1;
        r.bestScore = score(r, r.best);
        i64 iterationLimit = attrLong(p, "iterationLimit");
        double timeLimit = attrDouble(p, "timeLimit");
        if (iterationLimit == LLONG_MAX && timeLimit <= 0)
            iterationLimit = ITERATION_BUDGET;
        fire(s, CB_PHASE_STARTED);
        logLine(r, "Phase " + std::to_string(k) + ": " + progress(r));
        if (runPhase(r, iterationLimit, timeLimit)) {
            proven = true;
            s->sol.provenObjectives = std::max(s->sol.provenObjectives, r.nobj);
        }
        fire(s, CB_PHASE_ENDED);
    }
    publish(r);
    s->sol.proven = proven;
    setStatistics(r);
    logLine(r, "Stopped: " + progress(r) + "; " + s->stats.m["info"].s);
    if (r.logFile)
        fclose(r.logFile);
    s->state = S_STOPPED;
}

Solution* ls_best_solution(Solver* s) { return &s->sol; }

int ls_solution_status(Solution* sol)
{
    Solver* s = sol->s;
    if (!checkState(s, s->state == S_PAUSED || s->state == S_STOPPED, "ls_solution_status"))
        return 1;
    bool ok = feasible(sol);
    if (sol->proven)
        return !ok ? 0 : sol->provenObjectives == (int)s->objectives.size() ? 3 : 2;
    return ok ? 2 : 1;
}

void ls_solution_clear(Solution* sol)
{
    Solver* s = sol->s;
    if (!checkState(s, s->state == S_STOPPED, "ls_solution_clear"))
        return;
    for (int d : s->decisions)
        sol->a.vals[d] = defaultValue(s, d);
    changed(sol);
}

bool ls_solution_is_violated(Solution* sol, int id)
{
    if (!ready(sol, id, "ls_solution_is_violated"))
        return false;
    Value v = valueOf(sol, id);
    return exprType(sol->s, id) == T_BOOL && !truth(v);
}

bool ls_solution_is_undefined(Solution* sol, int id)
{
    return ready(sol, id, "ls_solution_is_undefined") && valueOf(sol, id).undef;
}

i64 ls_solution_int_objective_bound(Solution* sol, int pos)
{
    Objective* o = boundOf(sol, pos, T_BOOL | T_INT, "ls_solution_int_objective_bound");
    if (!o)
        return 0;
    return provenAt(sol, pos) ? (i64)num(valueOf(sol, o->expr)) : o->dir ? LLONG_MAX : LLONG_MIN;
}

double ls_solution_double_objective_bound(Solution* sol, int pos)
{
    Objective* o = boundOf(sol, pos, T_FLOAT, "ls_solution_double_objective_bound");
    if (!o)
        return 0;
    return provenAt(sol, pos) ? num(valueOf(sol, o->expr)) : o->dir ? INFINITY : -INFINITY;
}

double ls_solution_objective_gap(Solution* sol, int pos)
{
    Objective* o = boundOf(sol, pos, T_BOOL | T_INT | T_FLOAT, "ls_solution_objective_gap");
    return !o ? 0 : provenAt(sol, pos) ? 0 : INFINITY;
}

i64 ls_solution_int_value(Solution* sol, int id)
{
    const char* func = "ls_solution_int_value";
    if (!ready(sol, id, func) || !typed(sol->s, id, T_BOOL | T_INT, func))
        return 0;
    Value v = valueOf(sol, id);
    return v.undef || !isNum(v) ? 0 : (i64)num(v);
}

double ls_solution_double_value(Solution* sol, int id)
{
    const char* func = "ls_solution_double_value";
    if (!ready(sol, id, func) || !typed(sol->s, id, T_FLOAT, func))
        return 0;
    Value v = valueOf(sol, id);
    return v.undef || !isNum(v) ? NAN : num(v);
}

Interval ls_solution_interval_value(Solution* sol, int id)
{
    const char* func = "ls_solution_interval_value";
    if (!ready(sol, id, func) || !typed(sol->s, id, T_INTERVAL, func))
        return Interval{1, 0};
    Value v = valueOf(sol, id);
    return v.undef || v.type != T_INTERVAL ? Interval{1, 0} : v.itv;
}

Buffer* ls_solution_buffer_value(Solution* sol, int id)
{
    const char* func = "ls_solution_buffer_value";
    if (!ready(sol, id, func) || !typed(sol->s, id, T_ARRAY | T_COLL, func))
        return nullptr;
    Value v = valueOf(sol, id);
    if (!v.buf)   // undefined
        v = makeList(v.type, {});
    return handOut(sol->s, v.buf);
}

void ls_solution_set_double_value(Solution* sol, int id, double value)
{
    const char* func = "ls_solution_set_double_value";
    Solver* s = sol->s;
    if (!settable(sol, id, {O_FLOAT}, func))
        return;
    if (!(value >= doubleOperand(s, id, 0) && value <= doubleOperand(s, id, 1)))
        return outOfDomain(s, id, func);
    sol->a.vals[id] = makeDouble(value);
    changed(sol);
}

void ls_solution_set_int_value(Solution* sol, int id, i64 value)
{
    const char* func = "ls_solution_set_int_value";
    Solver* s = sol->s;
    if (!settable(sol, id, {O_BOOL, O_INT, O_FLOAT}, func))
        return;
    int op = s->exprs[id].op;
    if (op == O_FLOAT)
        return ls_solution_set_double_value(sol, id, (double)value);
    if (op == O_BOOL ? value != 0 && value != 1 : value < intOperand(s, id, 0) || value > intOperand(s, id, 1))
        return outOfDomain(s, id, func);
    sol->a.vals[id] = op == O_BOOL ? makeBool(value != 0) : makeInt(value);
    changed(sol);
}

void ls_solution_set_interval_value(Solution* sol, int id, Interval value)
{
    const char* func = "ls_solution_set_interval_value";
    Solver* s = sol->s;
    if (!settable(sol, id, {O_INTERVAL}, func))
        return;
    if (value.start <= value.end && (value.start < intOperand(s, id, 0) || value.end > intOperand(s, id, 1)))
        return outOfDomain(s, id, func);
    sol->a.vals[id].itv = value;
    changed(sol);
}

void ls_solution_collection_clear(Solution* sol, int id)
{
    if (!settable(sol, id, {O_LIST, O_SET}, "ls_solution_collection_clear"))
        return;
    sol->a.vals[id].buf->items.clear();
    changed(sol);
}

void ls_solution_collection_add(Solution* sol, int id, i64 value)
{
    const char* func = "ls_solution_collection_add";
    Solver* s = sol->s;
    if (!settable(sol, id, {O_LIST, O_SET}, func))
        return;
    Buffer* b = sol->a.vals[id].buf.get();
    bool present = false;
    for (auto& v : b->items)
        present = present || v.i == value;
    if (present || value < 0 || value >= b->domain)
        return outOfDomain(s, id, func);
    b->items.push_back(makeInt(value));
    changed(sol);
}

int ls_interval_to_string(Interval value, char* out, int size)
{
    Value v;
    v.type = T_INTERVAL;
    v.itv = value;
    return copyString(valueToString(v), out, size);
}

// Buffers.

int ls_buffer_count(Buffer* b) { return (int)b->items.size(); }

int ls_buffer_type(Buffer* b, int pos)
{
    const Value* v = item(b, pos, ~0, "ls_buffer_type");
    return v ? v->type : 0;
}

bool ls_buffer_is_undefined(Buffer* b, int pos)
{
    const Value* v = item(b, pos, ~0, "ls_buffer_is_undefined");
    return v && v->undef;
}

i64 ls_buffer_get_int(Buffer* b, int pos)
{
    const Value* v = item(b, pos, T_BOOL | T_INT, "ls_buffer_get_int");
    return v ? v->i : 0;
}

double ls_buffer_get_double(Buffer* b, int pos)
{
    const Value* v = item(b, pos, T_FLOAT, "ls_buffer_get_double");
    return v ? v->d : 0;
}

Interval ls_buffer_get_interval(Buffer* b, int pos)
{
    const Value* v = item(b, pos, T_INTERVAL, "ls_buffer_get_interval");
    return v && !v->undef ? v->itv : Interval{1, 0};
}

Buffer* ls_buffer_get_buffer(Buffer* b, int pos)
{
    Value* v = (Value*)item(b, pos, T_ARRAY | T_COLL, "ls_buffer_get_buffer");
    if (v && !v->buf)   // undefined
        v->buf = std::make_shared<Buffer>();
    return v ? v->buf.get() : nullptr;
}

bool ls_buffer_contains_int(Buffer* b, i64 value)
{
    for (auto& v : b->items)
        if ((v.type == T_INT || v.type == T_BOOL) && v.i == value)
            return true;
    return false;
}

void ls_buffer_copy_int(Buffer* b, i64* out, int size)
{
    for (int k = 0; k < size && k < (int)b->items.size(); k++)
        if (const Value* v = item(b, k, T_BOOL | T_INT, "ls_buffer_copy_int"))
            out[k] = v->i;
}

void ls_buffer_copy_double(Buffer* b, double* out, int size)
{
    for (int k = 0; k < size && k < (int)b->items.size(); k++)
        if (const Value* v = item(b, k, T_BOOL | T_INT | T_FLOAT, "ls_buffer_copy_double"))
            out[k] = num(*v);
}

int ls_buffer_to_string(Buffer* b, char* out, int size)
{
    Value v = makeList(T_ARRAY, b->items);
    return copyString(valueToString(v), out, size);
}

void ls_buffer_add_int(Buffer* b, i64 value) { b->items.push_back(makeInt(value)); }
void ls_buffer_add_double(Buffer* b, double value) { b->items.push_back(makeDouble(value)); }

void ls_buffer_set_int(Buffer* b, int pos, i64 value)
{
    if (item(b, pos, ~0, "ls_buffer_set_int"))
        b->items[pos] = makeInt(value);
}

void ls_buffer_set_double(Buffer* b, int pos, double value)
{
    if (item(b, pos, ~0, "ls_buffer_set_double"))
        b->items[pos] = makeDouble(value);
}

void ls_buffer_clear(Buffer* b) { b->items.clear(); }

bool ls_check_buffer_type(Buffer* b, int pos, int expected) { return item(b, pos, expected, "ls_check_buffer_type"); }

// Evaluation points of an external function (or of the Call that stands for it).

static Expr* externalFunction(Solver* s, int id, const char* func)
{
    if (!checkIndex(s, id, func))
        return nullptr;
    Expr& f = s->exprs[functionOf(s, id)];
    if (f.op == O_EXTFUNC)
        return &f;
    report(E_API, "Expression " + label(s, id) + " is not an external function", func);
    return nullptr;
}

Buffer* ls_create_evaluation_point(Solver* s, int id)
{
    const char* func = "ls_create_evaluation_point";
    Expr* f = externalFunction(s, id, func);
    if (!f || !checkState(s, s->state != S_RUNNING, func))
        return nullptr;
    auto point = std::make_shared<Buffer>();
    point->items.push_back(f->subtype == F_INT ? makeInt(0) : f->subtype == F_DOUBLE ? makeDouble(0) : makeList(T_ARRAY, {}));
    f->points.push_back(point);
    return point.get();
}

int ls_nb_evaluation_points(Solver* s, int id)
{
    Expr* f = externalFunction(s, id, "ls_nb_evaluation_points");
    return f ? (int)f->points.size() : 0;
}

Buffer* ls_evaluation_point(Solver* s, int id, int pos)
{
    Expr* f = externalFunction(s, id, "ls_evaluation_point");
    if (!f)
        return nullptr;
    if (pos >= 0 && pos < (int)f->points.size())
        return f->points[pos].get();
    report(E_API, "Evaluation point index " + std::to_string(pos) + " out of range", "ls_evaluation_point");
    return nullptr;
}

}  // extern "C"

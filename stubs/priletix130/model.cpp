// Stand-in for the native optimization engine that priletix calls (libpriletix130.so): the
// solver, its attribute stores, the model and the checks. See stub.h.
#include "stub.h"

#include <climits>
#include <cmath>
#include <cstring>

static ExceptionHook exceptionHook = nullptr;
static void* exceptionData = nullptr;
static thread_local Solver* running = nullptr;

void report(int code, const std::string& msg, const char* func)
{
    if (exceptionHook)
        exceptionHook(code, msg.c_str(), "priletix130", func, 0, nullptr, exceptionData);
}

bool checkIndex(Solver* s, int id, const char* func)
{
    if (id >= 0 && id < (int)s->exprs.size())
        return true;
    report(E_API, "Expression index " + std::to_string(id) + " out of range", func);
    return false;
}

bool checkState(Solver* s, bool ok, const char* func)
{
    static const char* names[] = {"modeling", "running", "paused", "stopped"};
    if (!ok)
        report(E_API, std::string("This operation is not allowed while the solver is ") + names[s->state], func);
    return ok;
}

RunGuard::RunGuard(Solver* solver) : s(solver), previous(running) { running = solver; }

RunGuard::~RunGuard()
{
    running = previous;
    if (previous || !s->interrupted)
        return;
    s->interrupted = false;
    void* data = s->exdata;
    s->exdata = nullptr;
    if (exceptionHook)
        exceptionHook(E_CALLBACK, s->interruptReason.c_str(), "priletix130", "interrupt", 0, data, exceptionData);
}

int copyString(const std::string& text, char* out, int size)
{
    if (out)
        memcpy(out, text.data(), std::min((size_t)size, text.size()));
    return (int)text.size();
}

// Attribute stores.

void setAttr(Attrs& attrs, const std::string& name, int kind, i64 i, double d, const std::string& str)
{
    Attr& a = attrs.m[name];
    a.kind = kind;
    a.i = i;
    a.d = d;
    a.s = str;
}

static Attr* findAttr(Attrs* attrs, const char* name, bool number, const char* func)
{
    auto it = attrs->m.find(name ? name : "");
    if (it == attrs->m.end()) {
        report(E_API, std::string("Unknown attribute ") + (name ? name : ""), func);
        return nullptr;
    }
    if (number == (it->second.kind == A_STRING)) {
        report(E_API, std::string("Attribute ") + name + " has another type", func);
        return nullptr;
    }
    return &it->second;
}

i64 attrLong(Attrs& attrs, const std::string& name)
{
    Attr& a = attrs.m[name];
    return a.kind == A_DOUBLE ? (i64)a.d : a.i;
}

double attrDouble(Attrs& attrs, const std::string& name)
{
    Attr& a = attrs.m[name];
    return a.kind == A_DOUBLE ? a.d : (double)a.i;
}

std::string attrsToString(Attrs& attrs)
{
    std::string text;
    for (auto& [name, a] : attrs.m) {
        text += name + " = ";
        if (a.kind == A_STRING) text += a.s;
        else if (a.kind == A_DOUBLE) text += valueToString(makeDouble(a.d));
        else if (a.kind == A_BOOL) text += a.i ? "true" : "false";
        else text += std::to_string(a.i);
        text += "\n";
    }
    return text;
}

static Attrs* globals()
{
    static Attrs g;
    if (g.m.empty()) {
        setAttr(g, "majorVersion", A_INT, 13);
        setAttr(g, "minorVersion", A_INT, 0);
        setAttr(g, "buildDate", A_INT, 20261213);
        setAttr(g, "platform", A_STRING, 0, 0, "Linux64");
        setAttr(g, "version", A_STRING, 0, 0, "13.0");
        setAttr(g, "copyright", A_STRING, 0, 0, "Stand-in engine, no copyright claimed");
        setAttr(g, "info", A_STRING, 0, 0, "Stand-in engine 13.0 for Linux64");
        setAttr(g, "licensePath", A_STRING, 0, 0, "");
        setAttr(g, "licenseContent", A_STRING, 0, 0, "");
    }
    return &g;
}

static Objective* objectiveAt(Solver* s, int pos, const char* func)
{
    if (pos >= 0 && pos < (int)s->objectives.size())
        return &s->objectives[pos];
    report(E_API, "Objective index " + std::to_string(pos) + " out of range", func);
    return nullptr;
}

static bool modeling(Solver* s, const char* func) { return checkState(s, s->state == S_MODELING, func); }

static int addExpr(Solver* s, int op)
{
    Expr e;
    e.op = op;
    s->exprs.push_back(std::move(e));
    return (int)s->exprs.size() - 1;
}

static bool addOperand(Solver* s, int id, int operand, const char* func)
{
    if (!modeling(s, func) || !checkIndex(s, id, func) || !checkIndex(s, operand, func))
        return false;
    s->exprs[id].ops.push_back(operand);
    s->typeGeneration++;
    return true;
}

static int createExpression(Solver* s, int op, const int* operands, int nb, const char* func)
{
    if (!modeling(s, func))
        return -1;
    if (op < 0 || op >= O_COUNT_OF_OPERATORS || op == O_CONST || op == O_EXTFUNC || op == O_DEPRECATED) {
        report(E_API, "Invalid operator " + std::to_string(op), func);
        return -1;
    }
    for (int k = 0; k < nb; k++)
        if (!checkIndex(s, operands[k], func))
            return -1;
    int id = addExpr(s, op);
    s->exprs[id].ops.assign(operands, operands + nb);
    return id;
}

static int createExternal(Solver* s, int subtype, void* hook, void* userData)
{
    if (!modeling(s, "ls_create_external_function"))
        return -1;
    int id = addExpr(s, O_EXTFUNC);
    Expr& e = s->exprs[id];
    e.subtype = subtype;
    e.hook = hook;
    e.userData = userData;
    Attrs& a = attrsOf(s, id);
    if (subtype == F_INT) {
        setAttr(a, "intLowerBound", A_LONG, LLONG_MIN);
        setAttr(a, "intUpperBound", A_LONG, LLONG_MAX);
    } else if (subtype == F_DOUBLE) {
        setAttr(a, "doubleLowerBound", A_DOUBLE, 0, -INFINITY);
        setAttr(a, "doubleUpperBound", A_DOUBLE, 0, INFINITY);
        setAttr(a, "nanable", A_BOOL, 0);
    }
    setAttr(a, "surrogateEnabled", A_BOOL, 0);
    setAttr(a, "evaluationLimit", A_INT, INT_MAX);
    return id;
}

Attrs& attrsOf(Solver* s, int id)
{
    Expr& e = s->exprs[id];
    if (!e.attrs)
        e.attrs.reset(new Attrs());
    return *e.attrs;
}

extern "C" {

void ls_set_exception_callback(ExceptionHook hook, void* userData)
{
    exceptionHook = hook;
    exceptionData = userData;
}

void ls_interrupt(const char* reason, void* exdata)
{
    if (!running) {
        if (exceptionHook)
            exceptionHook(E_CALLBACK, reason ? reason : "", "priletix130", "ls_interrupt", 0, exdata, exceptionData);
        return;
    }
    if (running->interrupted)
        return;
    running->interrupted = true;
    running->interruptReason = reason ? reason : "";
    running->exdata = exdata;
}

Solver* ls_create_solver()
{
    Solver* s = new Solver();
    s->sol.s = s;
    Attrs& p = s->params;
    setAttr(p, "seed", A_INT, 0);
    setAttr(p, "nbThreads", A_INT, 0);
    setAttr(p, "timeLimit", A_INT, 0);
    setAttr(p, "iterationLimit", A_LONG, LLONG_MAX);
    setAttr(p, "annealingLevel", A_INT, 1);
    setAttr(p, "verbosity", A_INT, 1);
    setAttr(p, "timeBetweenDisplays", A_INT, 1);
    setAttr(p, "timeBetweenTicks", A_INT, 1);
    setAttr(p, "iterationBetweenTicks", A_LONG, 1000);
    setAttr(p, "logFile", A_STRING, 0, 0, "");
    for (const char* name : {"nbIterations", "nbMoves", "nbAcceptedMoves", "nbImprovingMoves", "nbRejectedMoves",
                             "nbInfeasibleMoves"})
        setAttr(s->stats, name, A_LONG, 0);
    for (const char* name : {"percentAcceptedMoves", "percentImprovingMoves", "percentRejectedMoves",
                             "percentInfeasibleMoves"})
        setAttr(s->stats, name, A_DOUBLE, 0, 0);
    setAttr(s->stats, "runningTime", A_INT, 0);
    setAttr(s->stats, "info", A_STRING, 0, 0, "No solve yet");
    return s;
}

void ls_delete_solver(Solver* s) { delete s; }

int ls_state(Solver* s) { return s->state; }

void ls_stop(Solver* s)
{
    if (s->state == S_RUNNING || s->state == S_PAUSED)
        s->stopRequested = true;
}

Attrs* ls_params(Solver* s) { return &s->params; }
Attrs* ls_stats(Solver* s) { return &s->stats; }
Attrs* ls_globals() { return globals(); }
int ls_version_code() { return 130; }

void ls_set_log_writer(Solver* s, LogWriterHook writer, void* userData, int)
{
    s->logWriter = writer;
    s->logData = userData;
}

// Attribute stores.

bool ls_attrs_is_defined(Attrs* attrs, const char* name) { return attrs->m.count(name ? name : "") > 0; }

bool ls_attrs_get_bool(Attrs* attrs, const char* name)
{
    Attr* a = findAttr(attrs, name, true, "ls_attrs_get_bool");
    return a && a->i != 0;
}

void ls_attrs_set_bool(Attrs* attrs, const char* name, bool value) { setAttr(*attrs, name, A_BOOL, value); }

int ls_attrs_get_int(Attrs* attrs, const char* name)
{
    Attr* a = findAttr(attrs, name, true, "ls_attrs_get_int");
    return a ? (int)attrLong(*attrs, name) : 0;
}

void ls_attrs_set_int(Attrs* attrs, const char* name, int value) { setAttr(*attrs, name, A_INT, value); }

i64 ls_attrs_get_llong(Attrs* attrs, const char* name)
{
    Attr* a = findAttr(attrs, name, true, "ls_attrs_get_llong");
    return a ? attrLong(*attrs, name) : 0;
}

void ls_attrs_set_llong(Attrs* attrs, const char* name, i64 value) { setAttr(*attrs, name, A_LONG, value); }

double ls_attrs_get_double(Attrs* attrs, const char* name)
{
    Attr* a = findAttr(attrs, name, true, "ls_attrs_get_double");
    return a ? attrDouble(*attrs, name) : 0;
}

void ls_attrs_set_double(Attrs* attrs, const char* name, double value) { setAttr(*attrs, name, A_DOUBLE, 0, value); }

int ls_attrs_get_string(Attrs* attrs, const char* name, char* out, int size)
{
    Attr* a = findAttr(attrs, name, false, "ls_attrs_get_string");
    return a ? copyString(a->s, out, size) : 0;
}

void ls_attrs_set_string(Attrs* attrs, const char* name, const char* value)
{
    setAttr(*attrs, name, A_STRING, 0, 0, value ? value : "");
}

int ls_attrs_to_string(Attrs* attrs, char* out, int size) { return copyString(attrsToString(*attrs), out, size); }

// Model.

void ls_close(Solver* s) { closeModel(s, "ls_close"); }

void ls_open(Solver* s)
{
    if (checkState(s, s->state == S_STOPPED, "ls_open"))
        s->state = S_MODELING;
}

bool ls_is_closed(Solver* s) { return s->state != S_MODELING; }

int ls_create_int_constant(Solver* s, i64 value)
{
    if (!modeling(s, "ls_create_int_constant"))
        return -1;
    int id = addExpr(s, O_CONST);
    s->exprs[id].ival = value;
    return id;
}

int ls_create_double_constant(Solver* s, double value)
{
    if (!modeling(s, "ls_create_double_constant"))
        return -1;
    int id = addExpr(s, O_CONST);
    s->exprs[id].isDouble = true;
    s->exprs[id].dval = value;
    return id;
}

int ls_create_int_external_function(Solver* s, void* hook, void* userData) { return createExternal(s, F_INT, hook, userData); }
int ls_create_double_external_function(Solver* s, void* hook, void* userData) { return createExternal(s, F_DOUBLE, hook, userData); }
int ls_create_int_array_external_function(Solver* s, void* hook, void* userData) { return createExternal(s, F_INT_ARRAY, hook, userData); }
int ls_create_double_array_external_function(Solver* s, void* hook, void* userData) { return createExternal(s, F_DOUBLE_ARRAY, hook, userData); }

int ls_create_expression(Solver* s, int op) { return createExpression(s, op, nullptr, 0, "ls_create_expression"); }

int ls_create_expression_1(Solver* s, int op, int a)
{
    return createExpression(s, op, &a, 1, "ls_create_expression");
}

int ls_create_expression_2(Solver* s, int op, int a, int b)
{
    int operands[] = {a, b};
    return createExpression(s, op, operands, 2, "ls_create_expression");
}

int ls_create_expression_3(Solver* s, int op, int a, int b, int c)
{
    int operands[] = {a, b, c};
    return createExpression(s, op, operands, 3, "ls_create_expression");
}

int ls_create_expression_n(Solver* s, int op, const int* operands, int nb)
{
    return createExpression(s, op, operands, nb, "ls_create_expression");
}

int ls_nb_expressions(Solver* s) { return (int)s->exprs.size(); }
int ls_nb_constraints(Solver* s) { return (int)s->constraints.size(); }
int ls_nb_objectives(Solver* s) { return (int)s->objectives.size(); }

int ls_nb_decisions(Solver* s)
{
    int nb = 0;
    for (auto& e : s->exprs)
        nb += decisionOp(e.op);
    return nb;
}

int ls_decision(Solver* s, int pos)
{
    for (int id = 0, k = 0; id < (int)s->exprs.size(); id++)
        if (decisionOp(s->exprs[id].op) && k++ == pos)
            return id;
    report(E_API, "Decision index " + std::to_string(pos) + " out of range", "ls_decision");
    return -1;
}

int ls_nb_operands(Solver* s)
{
    int nb = 0;
    for (auto& e : s->exprs)
        nb += (int)e.ops.size();
    return nb;
}

int ls_constraint(Solver* s, int pos)
{
    if (pos >= 0 && pos < (int)s->constraints.size())
        return s->constraints[pos];
    report(E_API, "Constraint index " + std::to_string(pos) + " out of range", "ls_constraint");
    return -1;
}

void ls_add_constraint(Solver* s, int id)
{
    const char* func = "ls_add_constraint";
    if (!modeling(s, func) || !checkIndex(s, id, func))
        return;
    if (exprType(s, id) != T_BOOL)
        report(E_API, "A constraint must be a boolean expression", func);
    else
        s->constraints.push_back(id);
}

void ls_remove_constraint(Solver* s, int pos)
{
    if (modeling(s, "ls_remove_constraint") && ls_constraint(s, pos) >= 0)
        s->constraints.erase(s->constraints.begin() + pos);
}

void ls_remove_constraint_with_expr(Solver* s, int id)
{
    const char* func = "ls_remove_constraint_with_expr";
    if (!modeling(s, func) || !checkIndex(s, id, func))
        return;
    for (size_t k = 0; k < s->constraints.size(); k++)
        if (s->constraints[k] == id) {
            s->constraints.erase(s->constraints.begin() + k);
            return;
        }
    report(E_API, "Expression " + label(s, id) + " is not a constraint", func);
}

int ls_objective(Solver* s, int pos)
{
    Objective* o = objectiveAt(s, pos, "ls_objective");
    return o ? o->expr : -1;
}

int ls_objective_direction(Solver* s, int pos)
{
    Objective* o = objectiveAt(s, pos, "ls_objective_direction");
    return o ? o->dir : 0;
}

void ls_add_objective(Solver* s, int id, int direction)
{
    const char* func = "ls_add_objective";
    if (!modeling(s, func) || !checkIndex(s, id, func))
        return;
    int type = exprType(s, id);
    if (type != T_BOOL && type != T_INT && type != T_FLOAT)
        report(E_API, "An objective must be a numeric expression", func);
    else
        s->objectives.push_back(Objective{id, direction});
}

void ls_remove_objective(Solver* s, int pos)
{
    if (modeling(s, "ls_remove_objective") && objectiveAt(s, pos, "ls_remove_objective"))
        s->objectives.erase(s->objectives.begin() + pos);
}

int ls_expression_with_name(Solver* s, const char* name)
{
    auto it = s->names.find(name ? name : "");
    if (it != s->names.end())
        return it->second;
    report(E_API, std::string("No expression is named ") + (name ? name : ""), "ls_expression_with_name");
    return -1;
}

bool ls_expr_is_objective(Solver* s, int id)
{
    for (auto& o : s->objectives)
        if (o.expr == id)
            return true;
    return false;
}

bool ls_expr_is_decision(Solver* s, int id)
{
    return checkIndex(s, id, "ls_expr_is_decision") && decisionOp(s->exprs[id].op);
}

bool ls_expr_is_constraint(Solver* s, int id)
{
    for (int c : s->constraints)
        if (c == id)
            return true;
    return false;
}

int ls_expr_operator(Solver* s, int id) { return checkIndex(s, id, "ls_expr_operator") ? s->exprs[id].op : 0; }

int ls_expr_type(Solver* s, int id) { return checkIndex(s, id, "ls_expr_type") ? exprType(s, id) : 0; }

Attrs* ls_expr_attrs(Solver* s, int id)
{
    return checkIndex(s, id, "ls_expr_attrs") ? &attrsOf(s, functionOf(s, id)) : nullptr;
}

int ls_expr_nb_operands(Solver* s, int id)
{
    return checkIndex(s, id, "ls_expr_nb_operands") ? (int)s->exprs[id].ops.size() : 0;
}

int ls_expr_operand(Solver* s, int id, int pos)
{
    if (!checkIndex(s, id, "ls_expr_operand"))
        return -1;
    if (pos >= 0 && pos < (int)s->exprs[id].ops.size())
        return s->exprs[id].ops[pos];
    report(E_API, "Operand index " + std::to_string(pos) + " out of range", "ls_expr_operand");
    return -1;
}

void ls_expr_set_operand(Solver* s, int id, int pos, int operand)
{
    const char* func = "ls_expr_set_operand";
    if (!modeling(s, func) || !checkIndex(s, id, func) || !checkIndex(s, operand, func))
        return;
    if (pos >= 0 && pos < (int)s->exprs[id].ops.size()) {
        s->exprs[id].ops[pos] = operand;
        s->typeGeneration++;
    } else
        report(E_API, "Operand index " + std::to_string(pos) + " out of range", func);
}

void ls_expr_add_operand(Solver* s, int id, int operand) { addOperand(s, id, operand, "ls_expr_add_operand"); }

int ls_expr_name(Solver* s, int id, char* out, int size)
{
    return checkIndex(s, id, "ls_expr_name") ? copyString(s->exprs[id].name, out, size) : 0;
}

void ls_expr_set_name(Solver* s, int id, const char* name)
{
    const char* func = "ls_expr_set_name";
    if (!checkIndex(s, id, func) || !checkState(s, s->state != S_RUNNING, func))
        return;
    std::string text = name ? name : "";
    if (text.empty() || s->names.count(text)) {
        report(E_API, text.empty() ? "A name cannot be empty" : "The name " + text + " is already used", func);
        return;
    }
    s->names.erase(s->exprs[id].name);
    s->exprs[id].name = text;
    s->names[text] = id;
}

int ls_expr_to_string(Solver* s, int id, char* out, int size)
{
    return checkIndex(s, id, "ls_expr_to_string") ? copyString(exprToString(s, id), out, size) : 0;
}

int ls_model_to_string(Solver* s, char* out, int size)
{
    std::string text = "Model: " + std::to_string(s->exprs.size()) + " expressions, " +
                       std::to_string(ls_nb_decisions(s)) + " decisions, " + std::to_string(s->constraints.size()) +
                       " constraints, " + std::to_string(s->objectives.size()) + " objectives\n";
    for (int id = 0; id < (int)s->exprs.size(); id++)
        if (s->exprs[id].op != O_CONST)
            text += "#" + std::to_string(id) + " " + exprToString(s, id) + "\n";
    for (int c : s->constraints)
        text += "constraint " + label(s, c) + "\n";
    for (auto& o : s->objectives)
        text += std::string(o.dir ? "maximize " : "minimize ") + label(s, o.expr) + "\n";
    return copyString(text, out, size);
}

int ls_to_string(Solver* s, char* out, int size)
{
    static const char* names[] = {"Modeling", "Running", "Paused", "Stopped"};
    std::string text = std::string("Solver 13.0 (stand-in), state ") + names[s->state] + ", " +
                       std::to_string(s->exprs.size()) + " expressions, " + std::to_string(ls_nb_decisions(s)) +
                       " decisions, " + std::to_string(s->constraints.size()) + " constraints, " +
                       std::to_string(s->objectives.size()) + " objectives";
    return copyString(text, out, size);
}

// Objective thresholds.

i64 ls_int_objective_threshold(Solver* s, int pos)
{
    Objective* o = objectiveAt(s, pos, "ls_int_objective_threshold");
    if (!o)
        return 0;
    if (!o->thresholdSet)
        return o->dir ? LLONG_MAX : LLONG_MIN;
    return o->thresholdInt ? o->ithreshold : (i64)o->dthreshold;
}

double ls_double_objective_threshold(Solver* s, int pos)
{
    Objective* o = objectiveAt(s, pos, "ls_double_objective_threshold");
    if (!o)
        return 0;
    if (!o->thresholdSet)
        return o->dir ? INFINITY : -INFINITY;
    return o->thresholdInt ? (double)o->ithreshold : o->dthreshold;
}

void ls_set_int_objective_threshold(Solver* s, int pos, i64 threshold)
{
    if (Objective* o = objectiveAt(s, pos, "ls_set_int_objective_threshold")) {
        o->thresholdSet = o->thresholdInt = true;
        o->ithreshold = threshold;
    }
}

void ls_set_double_objective_threshold(Solver* s, int pos, double threshold)
{
    if (Objective* o = objectiveAt(s, pos, "ls_set_double_objective_threshold")) {
        o->thresholdSet = true;
        o->thresholdInt = false;
        o->dthreshold = threshold;
    }
}

// Phases and callbacks.

Phase* ls_add_phase(Solver* s)
{
    if (!checkState(s, s->state != S_RUNNING, "ls_add_phase"))
        return nullptr;
    Phase* p = new Phase();
    setAttr(p->attrs, "timeLimit", A_INT, 0);
    setAttr(p->attrs, "iterationLimit", A_LONG, LLONG_MAX);
    setAttr(p->attrs, "optimizedObjective", A_INT, std::max(0, (int)s->objectives.size() - 1));
    setAttr(p->attrs, "enabled", A_BOOL, 1);
    s->phases.emplace_back(p);
    return p;
}

Phase* ls_phase(Solver* s, int pos)
{
    if (pos >= 0 && pos < (int)s->phases.size())
        return s->phases[pos].get();
    report(E_API, "Phase index " + std::to_string(pos) + " out of range", "ls_phase");
    return nullptr;
}

int ls_nb_phases(Solver* s) { return (int)s->phases.size(); }

Attrs* ls_phase_params(Phase* p) { return &p->attrs; }

int ls_phase_to_string(Phase* p, char* out, int size)
{
    Attrs& a = p->attrs;
    std::string text = "Phase: optimized objective " + std::to_string(attrLong(a, "optimizedObjective")) +
                       ", time limit " + std::to_string(attrLong(a, "timeLimit")) + ", iteration limit " +
                       std::to_string(attrLong(a, "iterationLimit")) +
                       (attrLong(a, "enabled") ? ", enabled" : ", disabled");
    return copyString(text, out, size);
}

void ls_add_callback(Solver* s, int type, CallbackHook fn, void* userData)
{
    s->callbacks.push_back(Callback{type, fn, userData});
}

static bool removeCallback(Solver* s, int type, CallbackHook fn, bool anyData, void* userData)
{
    for (size_t k = 0; k < s->callbacks.size(); k++) {
        Callback& c = s->callbacks[k];
        if (c.type == type && c.fn == fn && (anyData || c.userData == userData)) {
            s->callbacks.erase(s->callbacks.begin() + k);
            return true;
        }
    }
    return false;
}

bool ls_remove_callback(Solver* s, int type, CallbackHook fn) { return removeCallback(s, type, fn, true, nullptr); }

bool ls_remove_callback_2(Solver* s, int type, CallbackHook fn, void* userData)
{
    return removeCallback(s, type, fn, false, userData);
}

// Checks.

bool ls_check_paused_or_stopped(Solver* s)
{
    return checkState(s, s->state == S_PAUSED || s->state == S_STOPPED, "ls_check_paused_or_stopped");
}

bool ls_check_modeling_or_stopped(Solver* s)
{
    return checkState(s, s->state == S_MODELING || s->state == S_STOPPED, "ls_check_modeling_or_stopped");
}

bool ls_check_not_running(Solver* s) { return checkState(s, s->state != S_RUNNING, "ls_check_not_running"); }
bool ls_check_modeling(Solver* s) { return modeling(s, "ls_check_modeling"); }
bool ls_check_stopped(Solver* s) { return checkState(s, s->state == S_STOPPED, "ls_check_stopped"); }
bool ls_check_expr_index(Solver* s, int id) { return checkIndex(s, id, "ls_check_expr_index"); }

bool ls_check_expr_type(Solver* s, int id, int expected)
{
    if (!checkIndex(s, id, "ls_check_expr_type"))
        return false;
    if (exprType(s, id) & expected)
        return true;
    report(E_API, "Expression " + label(s, id) + " does not have the expected type", "ls_check_expr_type");
    return false;
}

bool ls_check_expr_subtype(Solver* s, int id, int expected)
{
    if (!checkIndex(s, id, "ls_check_expr_subtype"))
        return false;
    if (s->exprs[functionOf(s, id)].subtype & expected)
        return true;
    report(E_API, "Expression " + label(s, id) + " is not an external function of the expected kind",
           "ls_check_expr_subtype");
    return false;
}

bool ls_check_operator(Solver* s, int id, int expected)
{
    if (!checkIndex(s, id, "ls_check_operator"))
        return false;
    if (s->exprs[id].op == expected)
        return true;
    report(E_API, "Expression " + label(s, id) + " does not have the expected operator", "ls_check_operator");
    return false;
}

}  // extern "C"

// Stand-in for the native optimization engine that priletix calls (libpriletix130.so): types and
// evaluation of the expressions, lambdas and external functions. See stub.h.
#include "stub.h"

#include <algorithm>
#include <climits>
#include <cmath>
#include <cstdio>

static const char* operatorNames[] = {
    "Bool", "Float", "Const", "Sum", "Sub", "Prod", "Max", "Min", "Eq", "Neq", "Geq", "Leq", "Gt", "Lt", "If",
    "Not", "And", "Or", "Xor", "Abs", "Dist", "Div", "Mod", "Array", "At", "Scalar", "Ceil", "Floor", "Round",
    "Sqrt", "Log", "Exp", "Pow", "Cos", "Sin", "Tan", "Int", "Piecewise", "List", "Count", "IndexOf",
    "Partition", "Disjoint", "ExternalFunction", "Call", "Lambda", "Argument", "Range", "Contains", "Set",
    "Deprecated", "Cover", "Find", "Sort", "Interval", "Start", "End", "Length", "Distinct", "Intersection"};

Value makeInt(i64 v)
{
    Value r;
    r.i = v;
    return r;
}

Value makeBool(bool v)
{
    Value r;
    r.type = T_BOOL;
    r.i = v;
    return r;
}

Value makeDouble(double v)
{
    Value r;
    r.type = T_FLOAT;
    r.d = v;
    return r;
}

Value makeUndef(int type)
{
    Value r;
    r.type = type;
    r.undef = true;
    return r;
}

Value makeList(int type, std::vector<Value> items, i64 domain)
{
    Value r;
    r.type = type;
    r.buf = std::make_shared<Buffer>();
    r.buf->items = std::move(items);
    r.buf->domain = domain;
    return r;
}

bool isNum(const Value& v) { return v.type == T_BOOL || v.type == T_INT || v.type == T_FLOAT; }
double num(const Value& v) { return v.type == T_FLOAT ? v.d : (double)v.i; }
static bool isIntegral(const Value& v) { return v.type == T_BOOL || v.type == T_INT; }
static bool isList(const Value& v) { return (v.type == T_ARRAY || v.type == T_COLL) && v.buf; }
static bool truth(const Value& v) { return !v.undef && isNum(v) && num(v) != 0; }

std::string valueToString(const Value& v)
{
    if (v.undef)
        return "undefined";
    char text[64];
    switch (v.type) {
    case T_BOOL:
    case T_INT:
        return std::to_string(v.i);
    case T_FLOAT:
        snprintf(text, sizeof text, "%.17g", v.d);
        return text;
    case T_INTERVAL:
        return v.itv.start > v.itv.end ? "void" : "[" + std::to_string(v.itv.start) + ", " + std::to_string(v.itv.end) + ")";
    case T_FUNC:
        return "function";
    }
    std::string s = "{";
    for (size_t k = 0; v.buf && k < v.buf->items.size(); k++)
        s += (k ? ", " : "") + valueToString(v.buf->items[k]);
    return s + "}";
}

int decisionOp(int op)
{
    return op == O_BOOL || op == O_INT || op == O_FLOAT || op == O_LIST || op == O_SET || op == O_INTERVAL;
}

// The external function a Call stands for, or the expression itself.
int functionOf(Solver* s, int id)
{
    Expr& e = s->exprs[id];
    return e.op == O_CALL && !e.ops.empty() && s->exprs[e.ops[0]].op == O_EXTFUNC ? e.ops[0] : id;
}

std::string label(Solver* s, int id)
{
    Expr& e = s->exprs[id];
    if (!e.name.empty())
        return e.name;
    if (e.op == O_CONST)
        return e.isDouble ? valueToString(makeDouble(e.dval)) : std::to_string(e.ival);
    return "#" + std::to_string(id);
}

std::string exprToString(Solver* s, int id)
{
    Expr& e = s->exprs[id];
    if (e.op == O_CONST)
        return label(s, id);
    std::string text = e.name.empty() ? "" : e.name + " <- ";
    text += operatorNames[e.op];
    text += "(";
    for (size_t k = 0; k < e.ops.size(); k++)
        text += (k ? ", " : "") + label(s, e.ops[k]);
    return text + ")";
}

// Static types.

static int join(int a, int b)
{
    if (a == T_FLOAT || b == T_FLOAT) return T_FLOAT;
    if (a == T_INT || b == T_INT) return T_INT;
    return a ? a : b;
}

static int typeOf(Solver* s, int id);

// Type of the values reached from expression id through k indices.
static int leafType(Solver* s, int id, int k, int depth)
{
    if (depth > 200)
        return T_INT;
    Expr& e = s->exprs[id];
    if (k == 0)
        return typeOf(s, id);
    int t = typeOf(s, id);
    if (t == T_COLL)
        return T_INT;
    switch (e.op) {
    case O_ARRAY:
        if (e.ops.size() >= 2 && typeOf(s, e.ops[1]) == T_FUNC)
            return k == 1 ? leafType(s, e.ops[1], 1, depth + 1) : T_INT;
        t = 0;
        for (int o : e.ops)
            t = join(t, leafType(s, o, k - 1, depth + 1));
        return t ? t : T_INT;
    case O_SORT:
        return leafType(s, e.ops.empty() ? id : e.ops[0], e.ops.empty() ? 0 : k, depth + 1);
    case O_IF:
        return e.ops.size() == 3 ? leafType(s, e.ops[1], k, depth + 1) : T_INT;
    case O_AT:
        return e.ops.empty() ? T_INT : leafType(s, e.ops[0], k + (int)e.ops.size() - 1, depth + 1);
    case O_LAMBDA:
        return e.ops.empty() ? T_INT : typeOf(s, e.ops.back());
    case O_CALL:
        if (!e.ops.empty() && s->exprs[e.ops[0]].op == O_EXTFUNC)
            return s->exprs[e.ops[0]].subtype == F_DOUBLE_ARRAY ? T_FLOAT : T_INT;
        if (!e.ops.empty() && s->exprs[e.ops[0]].op == O_LAMBDA && !s->exprs[e.ops[0]].ops.empty())
            return leafType(s, s->exprs[e.ops[0]].ops.back(), k, depth + 1);
        return T_INT;
    }
    return T_INT;
}

static int computeType(Solver* s, int id)
{
    Expr& e = s->exprs[id];
    switch (e.op) {
    case O_BOOL: case O_EQ: case O_NEQ: case O_GEQ: case O_LEQ: case O_GT: case O_LT: case O_NOT: case O_AND:
    case O_OR: case O_XOR: case O_CONTAINS: case O_PARTITION: case O_DISJOINT: case O_COVER:
        return T_BOOL;
    case O_FLOAT: case O_DIV: case O_SQRT: case O_LOG: case O_EXP: case O_POW: case O_COS: case O_SIN:
    case O_TAN: case O_PIECEWISE:
        return T_FLOAT;
    case O_CONST:
        return e.isDouble ? T_FLOAT : T_INT;
    case O_ARRAY: case O_SORT:
        return T_ARRAY;
    case O_LIST: case O_SET: case O_RANGE: case O_DISTINCT: case O_INTERSECTION:
        return T_COLL;
    case O_INTERVAL:
        return T_INTERVAL;
    case O_LAMBDA: case O_EXTFUNC:
        return T_FUNC;
    case O_AT:
        return e.ops.empty() ? T_INT : leafType(s, e.ops[0], (int)e.ops.size() - 1, 0);
    case O_IF:
        if (e.ops.size() == 3) {
            int a = typeOf(s, e.ops[1]), b = typeOf(s, e.ops[2]);
            return a <= T_FLOAT && b <= T_FLOAT ? join(a, b) : a;
        }
        return T_INT;
    case O_CALL: {
        if (e.ops.empty())
            return T_INT;
        Expr& f = s->exprs[e.ops[0]];
        if (f.op == O_EXTFUNC)
            return f.subtype == F_INT ? T_INT : f.subtype == F_DOUBLE ? T_FLOAT : T_ARRAY;
        return f.op == O_LAMBDA && !f.ops.empty() ? typeOf(s, f.ops.back()) : T_INT;
    }
    case O_SUM: case O_SUB: case O_PROD: case O_MIN: case O_MAX: case O_ABS: case O_DIST: case O_SCALAR: {
        int t = T_INT;
        for (int o : e.ops) {
            int ot = typeOf(s, o);
            if (ot == T_ARRAY || ot == T_FUNC)
                ot = leafType(s, o, 1, 0);
            t = join(t, ot == T_FLOAT ? T_FLOAT : T_INT);
        }
        return t;
    }
    }
    return T_INT;
}

// Types are kept until an operand changes; a cycle met while modeling reads as Int.
static int typeOf(Solver* s, int id)
{
    if (s->typeMemo.size() <= (size_t)id)
        s->typeMemo.resize(s->exprs.size(), {0, 0});
    auto& memo = s->typeMemo[id];
    if (memo.first != s->typeGeneration) {
        memo = {s->typeGeneration, T_INT};
        int type = computeType(s, id);
        s->typeMemo[id] = {s->typeGeneration, type};
    }
    return s->typeMemo[id].second;
}

int exprType(Solver* s, int id) { return typeOf(s, id); }

// Static information taken at close.
void prepare(Solver* s)
{
    size_t n = s->exprs.size();
    s->decisions.clear();
    s->isDecision.assign(n, 0);
    s->usesArgument.assign(n, 0);
    s->types.resize(n);
    for (size_t id = 0; id < n; id++) {
        s->types[id] = exprType(s, (int)id);
        if (decisionOp(s->exprs[id].op)) {
            s->isDecision[id] = 1;
            s->decisions.push_back((int)id);
        }
    }
    // An expression uses an argument when one is reachable through its operands.
    for (size_t id = 0; id < n; id++)
        if (s->exprs[id].op == O_ARGUMENT)
            s->usesArgument[id] = 1;
    for (bool changed = true; changed;) {
        changed = false;
        for (size_t id = 0; id < n; id++)
            for (int o : s->exprs[id].ops)
                if (s->usesArgument[o] && !s->usesArgument[id])
                    s->usesArgument[id] = changed = true;
    }
}

void resetMemo(Solver* s, Assignment& a)
{
    a.st.assign(s->exprs.size(), 0);
    for (int d : s->decisions)
        a.st[d] = 2;
}

// Evaluation.

typedef std::map<int, Value> Env;

static Value eval(Solver* s, Assignment& a, int id, const Env* env);

static std::vector<Value> elements(const Value& v)
{
    return isList(v) ? v.buf->items : std::vector<Value>();
}

static Value callExternal(Solver* s, Expr& f, int fid, const std::vector<Value>& args)
{
    int type = f.subtype == F_INT ? T_INT : f.subtype == F_DOUBLE ? T_FLOAT : T_ARRAY;
    Attrs& attrs = attrsOf(s, fid);
    bool surrogate = attrLong(attrs, "surrogateEnabled") != 0;
    if (surrogate) {
        for (auto& p : f.points) {
            bool same = p->items.size() == args.size() + 1;
            for (size_t k = 0; same && k < args.size(); k++)
                same = isNum(args[k]) && isNum(p->items[k + 1]) && num(args[k]) == num(p->items[k + 1]);
            if (same)
                return p->items[0];
        }
        if (s->state == S_RUNNING && s->evaluations[fid] >= attrLong(attrs, "evaluationLimit")) {
            s->evaluationLimitReached = true;
            return makeUndef(type);
        }
    }
    if (s->interrupted || !f.hook)
        return makeUndef(type);
    auto buffer = std::make_shared<Buffer>();
    buffer->items = args;
    RunGuard guard(s);
    Value r;
    if (f.subtype == F_INT) {
        r = makeInt(((IntFunctionHook)f.hook)(s, buffer.get(), f.userData));
    } else if (f.subtype == F_DOUBLE) {
        r = makeDouble(((DoubleFunctionHook)f.hook)(s, buffer.get(), f.userData));
        if (std::isnan(r.d)) {
            if (!attrLong(attrs, "nanable"))
                report(E_MODEL, "External function " + label(s, fid) + " returned NaN but is not nanable",
                       "ls_solve");
            r = makeUndef(T_FLOAT);
        }
    } else {
        r = makeList(T_ARRAY, {});
        ((ArrayFunctionHook)f.hook)(s, buffer.get(), r.buf.get(), f.userData);
    }
    if (s->interrupted)
        return makeUndef(type);
    if (surrogate) {
        if (s->state == S_RUNNING)
            s->evaluations[fid]++;
        auto point = std::make_shared<Buffer>();
        point->items.push_back(r);
        point->items.insert(point->items.end(), args.begin(), args.end());
        f.points.push_back(point);
    }
    return r;
}

// Applies a lambda (binding its Argument operands) or an external function.
static Value apply(Solver* s, Assignment& a, const Value& fn, const std::vector<Value>& args, const Env* env)
{
    if (fn.undef || fn.type != T_FUNC)
        return makeUndef(T_INT);
    Expr& f = s->exprs[fn.fn];
    if (f.op == O_EXTFUNC)
        return callExternal(s, f, fn.fn, args);
    if (f.ops.empty() || f.ops.size() - 1 != args.size())
        return makeUndef(T_INT);
    Env bound = env ? *env : Env();
    for (size_t k = 0; k < args.size(); k++)
        bound[f.ops[k]] = args[k];
    return eval(s, a, f.ops.back(), &bound);
}

static int arity(Solver* s, const Value& fn)
{
    if (fn.type != T_FUNC || fn.fn < 0)
        return 0;
    Expr& f = s->exprs[fn.fn];
    return f.op == O_LAMBDA ? (int)f.ops.size() - 1 : 1;
}

static bool valuesEqual(const Value& x, const Value& y)
{
    if (isNum(x) && isNum(y))
        return isIntegral(x) && isIntegral(y) ? x.i == y.i : num(x) == num(y);
    if (x.type == T_INTERVAL && y.type == T_INTERVAL)
        return (x.itv.start > x.itv.end && y.itv.start > y.itv.end) ||
               (x.itv.start == y.itv.start && x.itv.end == y.itv.end);
    if (isList(x) && isList(y) && x.buf->items.size() == y.buf->items.size()) {
        for (size_t k = 0; k < x.buf->items.size(); k++)
            if (!valuesEqual(x.buf->items[k], y.buf->items[k]))
                return false;
        return true;
    }
    return false;
}

static bool contains(const Value& c, const Value& v)
{
    if (c.type == T_INTERVAL)
        return isIntegral(v) && c.itv.start <= v.i && v.i < c.itv.end;
    for (auto& e : elements(c))
        if (valuesEqual(e, v))
            return true;
    return false;
}

static Value number(double v, bool integral)
{
    if (std::isnan(v) || std::isinf(v))
        return makeUndef(integral ? T_INT : T_FLOAT);
    return integral ? makeInt((i64)v) : makeDouble(v);
}

static Value aggregate(Solver* s, Assignment& a, int op, const std::vector<Value>& in, const Env* env)
{
    std::vector<Value> items;
    if (in.size() == 2 && in[1].type == T_FUNC && !in[1].undef) {
        if (in[0].undef)
            return makeUndef(T_INT);
        for (auto& e : elements(in[0]))
            items.push_back(apply(s, a, in[1], {e}, env));
    } else if (in.size() == 1 && isList(in[0])) {
        items = in[0].buf->items;
    } else {
        items = in;
    }
    bool integral = true;
    for (auto& v : items) {
        if (v.undef || !isNum(v))
            return makeUndef(op == O_AND || op == O_OR || op == O_XOR ? T_BOOL : T_INT);
        integral = integral && isIntegral(v);
    }
    if (op == O_AND || op == O_OR || op == O_XOR) {
        bool r = op == O_AND;
        for (auto& v : items)
            r = op == O_AND ? r && truth(v) : op == O_OR ? r || truth(v) : r != truth(v);
        return makeBool(r);
    }
    if ((op == O_MIN || op == O_MAX) && items.empty())
        return makeUndef(integral ? T_INT : T_FLOAT);
    if (integral) {
        i64 r = op == O_PROD ? 1 : op == O_SUM ? 0 : items[0].i;
        for (auto& v : items)
            r = op == O_SUM ? r + v.i : op == O_PROD ? r * v.i : op == O_MIN ? std::min(r, v.i) : std::max(r, v.i);
        return makeInt(r);
    }
    double r = op == O_PROD ? 1 : op == O_SUM ? 0 : num(items[0]);
    for (auto& v : items)
        r = op == O_SUM ? r + num(v) : op == O_PROD ? r * num(v) : op == O_MIN ? std::min(r, num(v)) : std::max(r, num(v));
    return number(r, false);
}

// Partition (exactly one), Disjoint (at most one), Cover (at least one) over 0..n-1.
static Value covering(int op, const std::vector<Value>& in)
{
    std::vector<Value> colls = in.size() == 1 && in[0].type == T_ARRAY && in[0].buf ? in[0].buf->items : in;
    i64 n = -1;
    std::map<i64, int> counts;
    for (auto& c : colls) {
        if (c.undef || c.type != T_COLL || !c.buf)
            return makeUndef(T_BOOL);
        n = std::max(n, c.buf->domain);
        for (auto& v : c.buf->items)
            counts[v.i]++;
    }
    if (n < 0)
        n = counts.empty() ? 0 : counts.rbegin()->first + 1;
    for (auto& [v, count] : counts)
        if ((op != O_COVER && count > 1) || (op == O_PARTITION && (v < 0 || v >= n)))
            return makeBool(false);
    if (op != O_DISJOINT)
        for (i64 v = 0; v < n; v++)
            if (!counts.count(v))
                return makeBool(false);
    return makeBool(true);
}

static Value compute(Solver* s, Assignment& a, int id, const Env* env)
{
    Expr& e = s->exprs[id];
    int type = s->types.size() > (size_t)id ? s->types[id] : exprType(s, id);
    std::vector<Value> in;
    if (e.op != O_IF && e.op != O_LAMBDA)
        for (int o : e.ops)
            in.push_back(eval(s, a, o, env));
    size_t n = in.size();
    for (auto& v : in)
        if (v.undef && e.op != O_ARRAY && e.op != O_CALL && e.op != O_SUM && e.op != O_PROD && e.op != O_MIN &&
            e.op != O_MAX && e.op != O_AND && e.op != O_OR && e.op != O_XOR)
            return makeUndef(type);
    Value undef = makeUndef(type);
    switch (e.op) {
    case O_CONST:
        return e.isDouble ? makeDouble(e.dval) : makeInt(e.ival);
    case O_SUM: case O_PROD: case O_MIN: case O_MAX: case O_AND: case O_OR: case O_XOR:
        return aggregate(s, a, e.op, in, env);
    case O_SUB: case O_DIST:
        if (n != 2 || !isNum(in[0]) || !isNum(in[1]))
            return undef;
        if (isIntegral(in[0]) && isIntegral(in[1]))
            return makeInt(e.op == O_SUB ? in[0].i - in[1].i : std::llabs(in[0].i - in[1].i));
        return number(e.op == O_SUB ? num(in[0]) - num(in[1]) : std::fabs(num(in[0]) - num(in[1])), false);
    case O_EQ: case O_NEQ:
        return n == 2 ? makeBool(valuesEqual(in[0], in[1]) == (e.op == O_EQ)) : undef;
    case O_GEQ: case O_LEQ: case O_GT: case O_LT: {
        if (n != 2 || !isNum(in[0]) || !isNum(in[1]))
            return undef;
        bool ints = isIntegral(in[0]) && isIntegral(in[1]);
        int c = ints ? (in[0].i > in[1].i) - (in[0].i < in[1].i) : (num(in[0]) > num(in[1])) - (num(in[0]) < num(in[1]));
        return makeBool(e.op == O_GEQ ? c >= 0 : e.op == O_LEQ ? c <= 0 : e.op == O_GT ? c > 0 : c < 0);
    }
    case O_IF: {
        if (e.ops.size() != 3)
            return undef;
        Value c = eval(s, a, e.ops[0], env);
        return c.undef ? undef : eval(s, a, e.ops[truth(c) ? 1 : 2], env);
    }
    case O_NOT:
        return n == 1 && isNum(in[0]) ? makeBool(!truth(in[0])) : undef;
    case O_ABS:
        if (n != 1 || !isNum(in[0]))
            return undef;
        return isIntegral(in[0]) ? makeInt(std::llabs(in[0].i)) : makeDouble(std::fabs(in[0].d));
    case O_DIV:
        return n == 2 && isNum(in[0]) && isNum(in[1]) && num(in[1]) != 0 ? number(num(in[0]) / num(in[1]), false) : undef;
    case O_MOD:
        return n == 2 && isIntegral(in[0]) && isIntegral(in[1]) && in[1].i != 0 ? makeInt(in[0].i % in[1].i) : undef;
    case O_CEIL: case O_FLOOR: case O_ROUND: case O_SQRT: case O_LOG: case O_EXP: case O_COS: case O_SIN: case O_TAN: {
        if (n != 1 || !isNum(in[0]))
            return undef;
        double x = num(in[0]);
        if ((e.op == O_SQRT && x < 0) || (e.op == O_LOG && x <= 0))
            return undef;
        switch (e.op) {
        case O_CEIL: return number(std::ceil(x), true);
        case O_FLOOR: return number(std::floor(x), true);
        case O_ROUND: return number(std::round(x), true);
        case O_SQRT: return number(std::sqrt(x), false);
        case O_LOG: return number(std::log(x), false);
        case O_EXP: return number(std::exp(x), false);
        case O_COS: return number(std::cos(x), false);
        case O_SIN: return number(std::sin(x), false);
        default: return number(std::tan(x), false);
        }
    }
    case O_POW:
        return n == 2 && isNum(in[0]) && isNum(in[1]) ? number(std::pow(num(in[0]), num(in[1])), false) : undef;
    case O_ARRAY:
        if ((n == 2 || n == 3) && in[1].type == T_FUNC && !in[1].undef && isList(in[0])) {
            std::vector<Value> items;
            for (auto& v : in[0].buf->items)
                items.push_back(apply(s, a, in[1], {v}, env));
            Value r = makeList(T_ARRAY, items);
            if (n == 3)
                r.buf->fallback = std::make_shared<Value>(in[2]);
            return r;
        }
        return makeList(T_ARRAY, in);
    case O_AT: {
        if (n < 2)
            return undef;
        Value cur = in[0];
        for (size_t k = 1; k < n; k++) {
            if (!isIntegral(in[k]) || !isList(cur))
                return undef;
            auto& items = cur.buf->items;
            if (in[k].i < 0 || in[k].i >= (i64)items.size())
                return cur.buf->fallback ? *cur.buf->fallback : undef;
            Value next = items[in[k].i];
            cur = next;
        }
        return cur;
    }
    case O_SCALAR: {
        if (n != 2 || !isList(in[0]) || !isList(in[1]) || in[0].buf->items.size() != in[1].buf->items.size())
            return undef;
        std::vector<Value> products;
        for (size_t k = 0; k < in[0].buf->items.size(); k++) {
            Value x = in[0].buf->items[k], y = in[1].buf->items[k];
            if (x.undef || y.undef || !isNum(x) || !isNum(y))
                return undef;
            products.push_back(isIntegral(x) && isIntegral(y) ? makeInt(x.i * y.i) : makeDouble(num(x) * num(y)));
        }
        return aggregate(s, a, O_SUM, products, env);
    }
    case O_PIECEWISE: {
        if (n != 3 || !isList(in[0]) || !isList(in[1]) || !isNum(in[2]))
            return undef;
        auto& xs = in[0].buf->items;
        auto& ys = in[1].buf->items;
        double x = num(in[2]);
        if (xs.size() != ys.size() || xs.empty())
            return undef;
        for (size_t k = 0; k + 1 < xs.size(); k++) {
            double x0 = num(xs[k]), x1 = num(xs[k + 1]);
            if (x0 <= x && x <= x1)
                return number(x1 == x0 ? num(ys[k]) : num(ys[k]) + (num(ys[k + 1]) - num(ys[k])) * (x - x0) / (x1 - x0), false);
        }
        return xs.size() == 1 && num(xs[0]) == x ? number(num(ys[0]), false) : undef;
    }
    case O_COUNT:
        return n == 1 && isList(in[0]) ? makeInt((i64)in[0].buf->items.size()) : undef;
    case O_INDEXOF:
        if (n != 2 || !isList(in[0]))
            return undef;
        for (size_t k = 0; k < in[0].buf->items.size(); k++)
            if (valuesEqual(in[0].buf->items[k], in[1]))
                return makeInt((i64)k);
        return makeInt(-1);
    case O_CONTAINS:
        return n == 2 ? makeBool(contains(in[0], in[1])) : undef;
    case O_PARTITION: case O_DISJOINT: case O_COVER:
        return covering(e.op, in);
    case O_FIND:
        if (n != 2 || !isList(in[0]))
            return undef;
        for (size_t k = 0; k < in[0].buf->items.size(); k++)
            if (contains(in[0].buf->items[k], in[1]))
                return makeInt((i64)k);
        return makeInt(-1);
    case O_EXTFUNC: case O_LAMBDA: {
        Value f;
        f.type = T_FUNC;
        f.fn = id;
        return f;
    }
    case O_ARGUMENT: {
        if (env) {
            auto it = env->find(id);
            if (it != env->end())
                return it->second;
        }
        return undef;
    }
    case O_CALL: {
        if (n == 0)
            return undef;
        std::vector<Value> args(in.begin() + 1, in.end());
        return apply(s, a, in[0], args, env);
    }
    case O_RANGE: {
        if (n != 2 || !isIntegral(in[0]) || !isIntegral(in[1]) || in[1].i - in[0].i > 10000000)
            return undef;
        std::vector<Value> items;
        for (i64 v = in[0].i; v < in[1].i; v++)
            items.push_back(makeInt(v));
        return makeList(T_COLL, items);
    }
    case O_SORT: {
        if ((n != 1 && n != 2) || !isList(in[0]))
            return undef;
        std::vector<Value> items = in[0].buf->items;
        // Insertion sort, so that any comparator ends.
        for (size_t k = 1; k < items.size(); k++)
            for (size_t j = k; j > 0; j--) {
                bool before;
                if (n == 2) {
                    Value r = apply(s, a, in[1], {items[j], items[j - 1]}, env);
                    before = r.type == T_BOOL ? truth(r) : !r.undef && num(r) < 0;
                } else {
                    before = isNum(items[j]) && isNum(items[j - 1]) && num(items[j]) < num(items[j - 1]);
                }
                if (!before)
                    break;
                std::swap(items[j], items[j - 1]);
            }
        return makeList(T_ARRAY, items);
    }
    case O_DISTINCT: {
        if ((n != 1 && n != 2) || !isList(in[0]))
            return undef;
        std::vector<Value> kept;
        if (n == 2 && arity(s, in[1]) == 2) {
            for (auto& v : in[0].buf->items) {
                bool known = false;
                for (auto& k : kept)
                    known = known || truth(apply(s, a, in[1], {k, v}, env));
                if (!known)
                    kept.push_back(v);
            }
            return makeList(T_COLL, kept);
        }
        std::set<i64> values;
        for (auto& v : in[0].buf->items) {
            Value m = n == 2 ? apply(s, a, in[1], {v}, env) : v;
            if (m.undef || !isNum(m))
                return undef;
            values.insert((i64)num(m));
        }
        for (i64 v : values)
            kept.push_back(makeInt(v));
        return makeList(T_COLL, kept);
    }
    case O_INTERSECTION: {
        if (n != 2 || !isList(in[0]) || !isList(in[1]))
            return undef;
        std::vector<Value> common;
        for (auto& v : in[0].buf->items)
            if (contains(in[1], v) && !contains(makeList(T_COLL, common), v))
                common.push_back(v);
        return makeList(T_COLL, common);
    }
    case O_START: case O_END: case O_LENGTH: {
        if (n != 1 || in[0].type != T_INTERVAL || in[0].itv.start > in[0].itv.end)
            return undef;
        Interval itv = in[0].itv;
        return makeInt(e.op == O_START ? itv.start : e.op == O_END ? itv.end : itv.end - itv.start);
    }
    }
    return undef;
}

static Value eval(Solver* s, Assignment& a, int id, const Env* env)
{
    static thread_local int depth = 0;
    if (env && s->usesArgument[id]) {
        if (depth > 10000)   // a lambda that calls itself
            return makeUndef(s->types[id]);
        depth++;
        Value v = compute(s, a, id, env);
        depth--;
        return v;
    }
    if (a.st[id] == 2)
        return a.vals[id];
    if (a.st[id] == 1)   // a cycle
        return makeUndef(s->types[id]);
    a.st[id] = 1;
    Value v = compute(s, a, id, nullptr);
    a.vals[id] = v;
    a.st[id] = 2;
    return v;
}

Value evaluate(Solver* s, Assignment& a, int id) { return eval(s, a, id, nullptr); }

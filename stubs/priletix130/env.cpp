// Stand-in for the native optimization engine that priletix calls (libpriletix130.so): the
// inconsistency analysis and the environment files, in a plain text format of this stand-in's
// own. See stub.h.
#include "stub.h"

#include <cstdio>
#include <cstdlib>
#include <fstream>
#include <sstream>

static std::string escape(const std::string& text)
{
    std::string r;
    for (char c : text)
        r += c == '\\' ? "\\\\" : c == '\n' ? "\\n" : std::string(1, c);
    return r;
}

static std::string unescape(const std::string& text)
{
    std::string r;
    for (size_t k = 0; k < text.size(); k++)
        r += text[k] == '\\' && k + 1 < text.size() ? (++k, text[k] == 'n' ? '\n' : text[k]) : text[k];
    return r;
}

// Reads a double as written, inf and nan included.
static void readDouble(std::istream& in, double& d)
{
    std::string text;
    char* end = nullptr;
    if (in >> text)
        d = strtod(text.c_str(), &end);
    if (!end || *end)
        in.setstate(std::ios::failbit);
}

static std::string rest(std::istringstream& line)
{
    std::string text;
    std::getline(line >> std::ws, text);
    return unescape(text);
}

extern "C" {

void ls_compute_iis(Solver* s)
{
    const char* func = "ls_compute_iis";
    if (!checkState(s, s->state == S_STOPPED, func))
        return;
    RunGuard guard(s);
    std::vector<int> kept = s->constraints;
    if (findFeasible(s, kept)) {
        s->iis.clear();
        return;
    }
    for (int c : s->constraints) {
        std::vector<int> trial;
        for (int k : kept)
            if (k != c)
                trial.push_back(k);
        if (!findFeasible(s, trial))
            kept = trial;
    }
    s->iis = kept;
}

int ls_iis_nb_causes(Solver* s) { return (int)s->iis.size(); }

int ls_iis_cause(Solver* s, int pos)
{
    if (pos >= 0 && pos < (int)s->iis.size())
        return s->iis[pos];
    report(E_API, "Cause index " + std::to_string(pos) + " out of range", "ls_iis_cause");
    return -1;
}

int ls_iis_to_string(Solver* s, char* out, int size)
{
    std::string text = "Inconsistency: " + std::to_string(s->iis.size()) + " causes\n";
    for (int c : s->iis)
        text += exprToString(s, c) + "\n";
    return copyString(text, out, size);
}

// One line a record: expressions in order, names, constraints, objectives, parameters.
void ls_save_environment(Solver* s, const char* filename)
{
    const char* func = "ls_save_environment";
    if (!checkState(s, s->state != S_RUNNING, func))
        return;
    std::ofstream out(filename ? filename : "");
    if (!out) {
        report(E_FILE, std::string("Cannot write ") + (filename ? filename : ""), func);
        return;
    }
    out.precision(17);
    out << "environment 13.0\n";
    for (auto& e : s->exprs) {
        out << "expr " << e.op << " " << e.subtype << " ";
        if (e.isDouble)
            out << "d " << e.dval;
        else
            out << "i " << e.ival;
        out << " " << e.ops.size();
        for (int o : e.ops)
            out << " " << o;
        out << "\n";
    }
    for (size_t id = 0; id < s->exprs.size(); id++)
        if (!s->exprs[id].name.empty())
            out << "name " << id << " " << escape(s->exprs[id].name) << "\n";
    for (int c : s->constraints)
        out << "constraint " << c << "\n";
    for (auto& o : s->objectives)
        out << "objective " << o.expr << " " << o.dir << " " << o.thresholdSet << " " << o.thresholdInt << " "
            << o.ithreshold << " " << o.dthreshold << "\n";
    for (auto& [name, a] : s->params.m) {
        out << "param " << a.kind << " " << escape(name) << "\n";
        out << "value " << a.i << " " << a.d << " " << escape(a.s) << "\n";
    }
    out << "closed " << (s->state != S_MODELING) << "\n";
}

void ls_load_environment(Solver* s, const char* filename)
{
    const char* func = "ls_load_environment";
    if (!checkState(s, s->state == S_MODELING, func))
        return;
    std::ifstream in(filename ? filename : "");
    std::string text, word;
    if (!in || !std::getline(in, text) || text != "environment 13.0") {
        report(E_FILE, std::string("Cannot read an environment from ") + (filename ? filename : ""), func);
        return;
    }
    Solver loaded;
    loaded.params = s->params;
    bool closed = false;
    int lineNo = 1;
    auto valid = [&](int id) { return id >= 0 && id < (int)loaded.exprs.size(); };
    while (std::getline(in, text)) {
        lineNo++;
        std::istringstream line(text);
        line >> word;
        bool ok = true;
        if (word == "expr") {
            Expr e;
            std::string kind;
            size_t nb = 0;
            line >> e.op >> e.subtype >> kind;
            e.isDouble = kind == "d";
            if (e.isDouble) readDouble(line, e.dval);
            else line >> e.ival;
            line >> nb;
            e.ops.resize(nb);
            for (auto& o : e.ops)
                line >> o;
            ok = e.op >= 0 && e.op < O_COUNT_OF_OPERATORS;
            loaded.exprs.push_back(std::move(e));
        } else if (word == "name") {
            int id = -1;
            line >> id;
            std::string name = rest(line);
            ok = valid(id) && !name.empty();
            if (ok) {
                loaded.exprs[id].name = name;
                loaded.names[name] = id;
            }
        } else if (word == "constraint") {
            int id = -1;
            line >> id;
            ok = valid(id);
            loaded.constraints.push_back(id);
        } else if (word == "objective") {
            int id = -1, dir = 0;
            line >> id >> dir;
            ok = valid(id);
            loaded.objectives.push_back(Objective{id, dir});
            Objective& o = loaded.objectives.back();
            line >> o.thresholdSet >> o.thresholdInt >> o.ithreshold;
            readDouble(line, o.dthreshold);
        } else if (word == "param") {
            Attr a;
            line >> a.kind;
            std::string name = rest(line);
            std::string values;
            ok = std::getline(in, values) && values.rfind("value ", 0) == 0;
            std::istringstream v(values.substr(ok ? 6 : 0));
            v >> a.i;
            readDouble(v, a.d);
            ok = ok && !v.fail();
            a.s = rest(v);
            lineNo++;
            loaded.params.m[name] = a;
        } else if (word == "closed") {
            line >> closed;
        } else {
            ok = false;
        }
        for (auto& e : loaded.exprs)
            for (int o : e.ops)
                ok = ok && o >= 0;
        if (!ok || line.fail()) {
            report(E_FILE, std::string("Malformed environment file ") + filename + " at line " + std::to_string(lineNo), func);
            return;
        }
    }
    for (auto& e : loaded.exprs)
        for (int o : e.ops)
            if (!valid(o)) {
                report(E_FILE, std::string("Malformed environment file ") + filename, func);
                return;
            }
    s->exprs = std::move(loaded.exprs);
    s->typeGeneration++;
    s->names = std::move(loaded.names);
    s->constraints = std::move(loaded.constraints);
    s->objectives = std::move(loaded.objectives);
    s->params = std::move(loaded.params);
    s->iis.clear();
    s->sol.a = Assignment();
    if (closed)
        closeModel(s, func);
}

}  // extern "C"

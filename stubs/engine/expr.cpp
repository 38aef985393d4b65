/*
 * Stand-in for the native report engine (not the real engine): values and formulas.
 *
 * Grammar (keywords and True/False without case):
 *   or   := and { "or" and }          and := not { "and" not }       not := "not" not | cmp
 *   cmp  := add [ ("=" | "<>" | "<" | ">" | "<=" | ">=") add ]
 *   add  := mul { ("+" | "-") mul }   mul := unary { ("*" | "/") unary }    unary := "-" unary | prim
 *   prim := number | "text" | True | False | name | name "(" [or { "," or }] ")" | "(" or ")"
 * A name is letters, digits and _ . : $ @ (not starting with a digit). + adds numbers (a date plus
 * days is a date) and concatenates when one side is text. External$(text) asks the Evaluate
 * callback; other calls are the application's designer functions (illx.cpp).
 *
 * Log lines:
 *   LlExprParse expr="1 + 2" fields=0 -> 3              (or -> 0 error="Unknown name: X")
 *   LlExprEvaluateVar expr=3 -> Number 3                (Text "abc", Bool True, Date 2024-01-31;
 *                                                        or -> error="...")
 *   LlExprFree expr=3
 *   LlExprError -> "Unknown name: X"
 *   Callback Evaluate contents="x" -> result="y"        (or -> error="...")
 */
#include "engine.h"

#include <cctype>
#include <charconv>
#include <cmath>
#include <cstdlib>
#include <cstring>
#include <strings.h>

struct Node
{
	enum Op { Lit, Name, External, Illx, Neg, Not, Add, Sub, Mul, Div, Eq, Ne, Lt, Gt, Le, Ge, And, Or };
	Op op = Lit;
	Value value;                                            /* Lit */
	std::string name;                                       /* Name, External, Illx */
	Value::Kind kind = Value::Text;                         /* the type known at parse time */
	std::vector<std::unique_ptr<Node>> args;                /* operands, arguments */
};

struct Expr
{
	std::unique_ptr<Node> root;
	int scope = 0;
};

const char *KindName(Value::Kind k)
{
	static const char *const names[] = { "Text", "Number", "Bool", "Date" };
	return names[k];
}

namespace {

Value::Kind KindOfFieldType(int type)
{
	return type == LL_NUMERIC ? Value::Number : type == LL_DATE ? Value::Date : type == LL_BOOLEAN ? Value::Bool : Value::Text;
}

const Definition *Lookup(Job *j, int scope, const std::string &name)
{
	const Definition *d = nullptr;
	if (scope & EXPR_FIELDS)
		d = FindDefinition(j, DEF_FIELDS, name);
	if (!d && (scope & EXPR_CHARTFIELDS))
		d = FindDefinition(j, DEF_CHARTFIELDS, name);
	if (!d && (scope & EXPR_VARIABLES))
		d = FindDefinition(j, DEF_VARIABLES, name);
	return d;
}

bool IsNameChar(unsigned char c, bool first)
{
	return isalpha(c) || c == '_' || c == '@' || c >= 0x80 || (!first && (isdigit(c) || c == '.' || c == ':' || c == '$'));
}

struct Token
{
	enum Type { End, Num, Str, Ident, Op } type = End;
	std::string text;
	double number = 0;
	size_t pos = 0;
};

bool Tokenize(const std::string &s, std::vector<Token> &out, std::string &error)
{
	for (size_t i = 0;;)
	{
		while (i < s.size() && isspace((unsigned char)s[i]))
			i++;
		Token t;
		t.pos = i;
		if (i >= s.size())
			return out.push_back(t), true;
		unsigned char c = s[i];
		if (isdigit(c) || (c == '.' && i + 1 < s.size() && isdigit((unsigned char)s[i + 1])))
		{
			auto r = std::from_chars(s.data() + i, s.data() + s.size(), t.number);
			if (r.ec != std::errc())
				return error = "Bad number at " + std::to_string(i + 1), false;
			t.type = Token::Num;
			i = r.ptr - s.data();
		}
		else if (c == '"')
		{
			size_t end = s.find('"', i + 1);
			if (end == std::string::npos)
				return error = "Missing closing quote at " + std::to_string(i + 1), false;
			t.type = Token::Str;
			t.text = s.substr(i + 1, end - i - 1);
			i = end + 1;
		}
		else if (IsNameChar(c, true))
		{
			size_t start = i;
			while (i < s.size() && IsNameChar(s[i], false))
				i++;
			t.type = Token::Ident;
			t.text = s.substr(start, i - start);
		}
		else
		{
			static const char *const ops[] = { "<>", "<=", ">=", "+", "-", "*", "/", "=", "<", ">", "(", ")", "," };
			for (const char *op : ops)
				if (s.compare(i, strlen(op), op) == 0)
				{
					t.type = Token::Op;
					t.text = op;
					break;
				}
			if (t.type != Token::Op)
				return error = "Unexpected character '" + s.substr(i, 1) + "' at " + std::to_string(i + 1), false;
			i += t.text.size();
		}
		out.push_back(t);
	}
}

bool Eval(Job *j, int scope, const Node &n, Value &r, std::string &error, bool sample);

/* The arguments as far as they are known at parse time (calls give their type's empty value). */
std::vector<Value> SampleArgs(Job *j, int scope, const Node &n)
{
	std::vector<Value> args;
	for (const auto &a : n.args)
	{
		Value v;
		std::string ignored;
		args.push_back(Eval(j, scope, *a, v, ignored, true) ? v : EmptyValue(a->kind));
	}
	return args;
}

struct Parser
{
	Job *job = nullptr;
	int scope = 0;
	std::vector<Token> tokens;
	size_t at = 0;
	std::string error;

	const Token &Peek() const { return tokens[at]; }
	bool IsOp(const char *op) const { return Peek().type == Token::Op && Peek().text == op; }
	bool IsWord(const char *word) const { return Peek().type == Token::Ident && strcasecmp(Peek().text.c_str(), word) == 0; }

	std::unique_ptr<Node> Fail(const std::string &what)
	{
		if (error.empty())
			error = what;
		return nullptr;
	}

	std::unique_ptr<Node> Expected(const char *what)
	{
		return Fail(std::string("Syntax error at ") + std::to_string(Peek().pos + 1) + ": " + what + " expected");
	}

	static std::unique_ptr<Node> Make(Node::Op op, Value::Kind kind, std::unique_ptr<Node> a, std::unique_ptr<Node> b = nullptr)
	{
		std::unique_ptr<Node> n(new Node);
		n->op = op;
		n->kind = kind;
		n->args.push_back(std::move(a));
		if (b)
			n->args.push_back(std::move(b));
		return n;
	}

	std::unique_ptr<Node> Or()
	{
		auto left = And();
		while (left && IsWord("or"))
		{
			at++;
			auto right = And();
			if (!right)
				return nullptr;
			left = Make(Node::Or, Value::Bool, std::move(left), std::move(right));
		}
		return left;
	}

	std::unique_ptr<Node> And()
	{
		auto left = NotExpr();
		while (left && IsWord("and"))
		{
			at++;
			auto right = NotExpr();
			if (!right)
				return nullptr;
			left = Make(Node::And, Value::Bool, std::move(left), std::move(right));
		}
		return left;
	}

	std::unique_ptr<Node> NotExpr()
	{
		if (!IsWord("not"))
			return Compare();
		at++;
		auto operand = NotExpr();
		return operand ? Make(Node::Not, Value::Bool, std::move(operand)) : nullptr;
	}

	std::unique_ptr<Node> Compare()
	{
		static const std::pair<const char *, Node::Op> ops[] = { { "=", Node::Eq }, { "<>", Node::Ne }, { "<", Node::Lt },
			{ ">", Node::Gt }, { "<=", Node::Le }, { ">=", Node::Ge } };
		auto left = Sum();
		for (const auto &op : ops)
			if (left && IsOp(op.first))
			{
				at++;
				auto right = Sum();
				return right ? Make(op.second, Value::Bool, std::move(left), std::move(right)) : nullptr;
			}
		return left;
	}

	std::unique_ptr<Node> Sum()
	{
		auto left = Product();
		while (left && (IsOp("+") || IsOp("-")))
		{
			bool add = IsOp("+");
			at++;
			auto right = Product();
			if (!right)
				return nullptr;
			Value::Kind a = left->kind, b = right->kind;
			Value::Kind kind = add && (a == Value::Text || b == Value::Text) ? Value::Text
				: (a == Value::Date) != (b == Value::Date) && (add || a == Value::Date) ? Value::Date : Value::Number;
			left = Make(add ? Node::Add : Node::Sub, kind, std::move(left), std::move(right));
		}
		return left;
	}

	std::unique_ptr<Node> Product()
	{
		auto left = Unary();
		while (left && (IsOp("*") || IsOp("/")))
		{
			Node::Op op = IsOp("*") ? Node::Mul : Node::Div;
			at++;
			auto right = Unary();
			if (!right)
				return nullptr;
			left = Make(op, Value::Number, std::move(left), std::move(right));
		}
		return left;
	}

	std::unique_ptr<Node> Unary()
	{
		if (!IsOp("-"))
			return Primary();
		at++;
		auto operand = Unary();
		return operand ? Make(Node::Neg, Value::Number, std::move(operand)) : nullptr;
	}

	std::unique_ptr<Node> Primary()
	{
		const Token t = Peek();
		std::unique_ptr<Node> n(new Node);
		if (t.type == Token::Num || t.type == Token::Str)
		{
			at++;
			n->value = t.type == Token::Num ? MakeNumber(t.number) : MakeText(t.text);
			n->kind = n->value.kind;
			return n;
		}
		if (IsOp("("))
		{
			at++;
			auto inner = Or();
			if (!inner)
				return nullptr;
			if (!IsOp(")"))
				return Expected("')'");
			at++;
			return inner;
		}
		if (t.type != Token::Ident)
			return Expected("a value");
		at++;
		if (IsOp("("))
			return Call(t.text);
		if (strcasecmp(t.text.c_str(), "true") == 0 || strcasecmp(t.text.c_str(), "false") == 0)
		{
			n->value = MakeBool(strcasecmp(t.text.c_str(), "true") == 0);
			n->kind = Value::Bool;
			return n;
		}
		const Definition *d = Lookup(job, scope, t.text);
		if (!d && !(scope & EXPR_ANYNAME))
			return Fail("Unknown name: " + t.text);
		n->op = Node::Name;
		n->name = t.text;
		n->kind = d ? KindOfFieldType(d->type) : Value::Text;
		return n;
	}

	std::unique_ptr<Node> Call(const std::string &name)
	{
		std::unique_ptr<Node> n(new Node);
		n->name = name;
		at++;
		if (!IsOp(")"))
			for (;;)
			{
				auto arg = Or();
				if (!arg)
					return nullptr;
				n->args.push_back(std::move(arg));
				if (!IsOp(","))
					break;
				at++;
			}
		if (!IsOp(")"))
			return Expected("')'");
		at++;
		int count = (int)n->args.size(), minArgs = 0, maxArgs = 0;
		if (strcasecmp(name.c_str(), "External$") == 0)
		{
			if (count != 1)
				return Fail("External$ takes one argument");
			n->op = Node::External;
			n->kind = Value::Text;
			return n;
		}
		if (!IllxFindFunction(job, name, minArgs, maxArgs))
			return Fail("Unknown function: " + name);
		if (count < minArgs || count > maxArgs)
			return Fail(name + ": " + std::to_string(count) + " arguments given, " + std::to_string(minArgs) + " to " + std::to_string(maxArgs) + " expected");
		std::string checkError;
		if (!IllxCheckSyntax(job, name, SampleArgs(job, scope, *n), n->kind, checkError))
			return Fail(checkError.empty() ? name + ": invalid call" : checkError);
		n->op = Node::Illx;
		return n;
	}
};

bool TypeError(const char *op, std::string &error)
{
	error = std::string("Type mismatch in '") + op + "'";
	return false;
}

bool IsNumeric(const Value &v)
{
	return v.kind == Value::Number || v.kind == Value::Date;
}

bool Binary(Node::Op op, const Value &a, const Value &b, Value &r, std::string &error)
{
	static const char *const symbols[] = { "", "", "", "", "-", "not", "+", "-", "*", "/", "=", "<>", "<", ">", "<=", ">=", "and", "or" };
	const char *symbol = symbols[op];
	if (op == Node::Add && (a.kind == Value::Text || b.kind == Value::Text))
		return r = MakeText(ValueText(a) + ValueText(b)), true;
	if (op >= Node::Add && op <= Node::Div)
	{
		if (!IsNumeric(a) || !IsNumeric(b))
			return TypeError(symbol, error);
		double x = a.number, y = b.number;
		if (op == Node::Div && y == 0)
			return error = "Division by zero", false;
		double d = op == Node::Add ? x + y : op == Node::Sub ? x - y : op == Node::Mul ? x * y : x / y;
		bool date = (op == Node::Add && (a.kind == Value::Date) != (b.kind == Value::Date))
			|| (op == Node::Sub && a.kind == Value::Date && b.kind == Value::Number);
		return r = date ? MakeDate(d) : MakeNumber(d), true;
	}
	/* comparisons: numbers with dates, texts with texts, booleans with booleans */
	int cmp;
	if (IsNumeric(a) && IsNumeric(b))
		cmp = a.number < b.number ? -1 : a.number > b.number ? 1 : 0;
	else if (a.kind == Value::Text && b.kind == Value::Text)
		cmp = a.text.compare(b.text);
	else if (a.kind == Value::Bool && b.kind == Value::Bool)
		cmp = (int)a.boolean - (int)b.boolean;
	else
		return TypeError(symbol, error);
	bool result = op == Node::Eq ? cmp == 0 : op == Node::Ne ? cmp != 0 : op == Node::Lt ? cmp < 0
		: op == Node::Gt ? cmp > 0 : op == Node::Le ? cmp <= 0 : cmp >= 0;
	return r = MakeBool(result), true;
}

bool EvalExternal(Job *j, const std::string &contents, Value &r, std::string &error)
{
	llchar *given = MallocU16(contents);
	LL_EXTFCT s = { given, nullptr, nullptr };
	Callback(j, LL_CMND_EVALUATE, (intptr_t)&s);
	/* a wrapper that writes the structure back (StructureToPtr(..., true)) frees our string, and
	   under Mono the strings it writes point into managed memory: read them now, never free them */
	std::string result = U8(s.pszResult), message = U8(s.pszError);
	FreeIfOurs(given, s.pszContents);
	if (!message.empty())
	{
		Log(j, "Callback Evaluate contents=%s -> error=%s", Quote(contents).c_str(), Quote(message).c_str());
		return error = message, false;
	}
	Log(j, "Callback Evaluate contents=%s -> result=%s", Quote(contents).c_str(), Quote(result).c_str());
	return r = MakeText(result), true;
}

/* sample: at parse time, calls give their type's empty value and raise nothing */
bool Eval(Job *j, int scope, const Node &n, Value &r, std::string &error, bool sample)
{
	switch (n.op)
	{
	case Node::Lit:
		return r = n.value, true;
	case Node::Name:
	{
		const Definition *d = Lookup(j, scope, n.name);
		return r = d ? DefinitionValue(*d) : EmptyValue(n.kind), true;
	}
	case Node::And:
	case Node::Or:
	{
		Value a, b;
		if (!Eval(j, scope, *n.args[0], a, error, sample))
			return false;
		if (a.kind != Value::Bool)
			return TypeError(n.op == Node::And ? "and" : "or", error);
		if (a.boolean == (n.op == Node::Or))
			return r = a, true;
		if (!Eval(j, scope, *n.args[1], b, error, sample))
			return false;
		return b.kind == Value::Bool ? (r = b, true) : TypeError(n.op == Node::And ? "and" : "or", error);
	}
	default:
		break;
	}
	if (sample && (n.op == Node::External || n.op == Node::Illx))
		return r = EmptyValue(n.kind), true;
	std::vector<Value> args;
	for (const auto &a : n.args)
	{
		Value v;
		if (!Eval(j, scope, *a, v, error, sample))
			return false;
		args.push_back(v);
	}
	switch (n.op)
	{
	case Node::External:
		return EvalExternal(j, ValueText(args[0]), r, error);
	case Node::Illx:
		return IllxExecute(j, n.name, args, r, error);
	case Node::Neg:
		return IsNumeric(args[0]) ? (r = MakeNumber(-args[0].number), true) : TypeError("-", error);
	case Node::Not:
		return args[0].kind == Value::Bool ? (r = MakeBool(!args[0].boolean), true) : TypeError("not", error);
	default:
		return Binary(n.op, args[0], args[1], r, error);
	}
}

void CollectNames(const Node &n, std::vector<std::string> &names)
{
	if (n.op == Node::Name)
		names.push_back(n.name);
	for (const auto &a : n.args)
		CollectNames(*a, names);
}

/* A VARIANT: vt at 0, the value at 8; texts as a BSTR that Mono frees (malloc'ed, length before). */
void WriteVariant(void *p, const Value &v)
{
	unsigned char *b = (unsigned char *)p;
	memset(b, 0, 24);
	uint16_t vt = v.kind == Value::Text ? 8 : v.kind == Value::Number ? 5 : v.kind == Value::Bool ? 11 : 7;
	memcpy(b, &vt, 2);
	if (v.kind == Value::Text)
	{
		std::u16string u = U16(v.text);
		uint32_t bytes = (uint32_t)(u.size() * sizeof(char16_t));
		char *block = (char *)malloc(4 + bytes + sizeof(char16_t));
		memcpy(block, &bytes, 4);
		memcpy(block + 4, u.c_str(), bytes + sizeof(char16_t));
		char *bstr = block + 4;
		memcpy(b + 8, &bstr, sizeof bstr);
	}
	else if (v.kind == Value::Bool)
	{
		int16_t flag = v.boolean ? -1 : 0;
		memcpy(b + 8, &flag, 2);
	}
	else
		memcpy(b + 8, &v.number, 8);
}

} // namespace

/* ---- values ---- */

Value MakeText(const std::string &s) { Value v; v.kind = Value::Text; v.text = s; return v; }
Value MakeNumber(double d) { Value v; v.kind = Value::Number; v.number = d; return v; }
Value MakeBool(bool b) { Value v; v.kind = Value::Bool; v.boolean = b; return v; }
Value MakeDate(double oleDate) { Value v; v.kind = Value::Date; v.number = oleDate; return v; }

Value EmptyValue(Value::Kind kind)
{
	Value v;
	v.kind = kind;
	return v;
}

double ParseNumber(const std::string &s)
{
	size_t i = s.find_first_not_of(" \t");
	if (i != std::string::npos && s[i] == '+')
		i++;
	double d = 0;
	if (i == std::string::npos || std::from_chars(s.data() + i, s.data() + s.size(), d).ec != std::errc())
		return 0;
	return d;
}

Value DefinitionValue(const Definition &d)
{
	switch (d.type)
	{
	case LL_NUMERIC:
		return MakeNumber(ParseNumber(d.contents));
	case LL_DATE:
		return MakeDate(ParseNumber(d.contents));
	case LL_BOOLEAN:
		return MakeBool(d.contents == "1" || strcasecmp(d.contents.c_str(), "true") == 0);
	default:
		return MakeText(d.contents);
	}
}

std::string ValueText(const Value &v)
{
	char buf[64];
	switch (v.kind)
	{
	case Value::Text:
		return v.text;
	case Value::Bool:
		return v.boolean ? "True" : "False";
	case Value::Number:
		return std::string(buf, std::to_chars(buf, buf + sizeof buf, v.number).ptr);
	default:
		break;
	}
	/* an OLE date: days since 1899-12-30, the fraction the time of day */
	double day = std::floor(v.number);
	long seconds = std::lround((v.number - day) * 86400);
	long z = (long)day - 25569 + 719468 + seconds / 86400;     /* days since 0000-03-01 */
	seconds %= 86400;
	long era = (z >= 0 ? z : z - 146096) / 146097, doe = z - era * 146097;
	long yoe = (doe - doe / 1460 + doe / 36524 - doe / 146096) / 365, doy = doe - (365 * yoe + yoe / 4 - yoe / 100);
	long mp = (5 * doy + 2) / 153, d = doy - (153 * mp + 2) / 5 + 1, m = mp < 10 ? mp + 3 : mp - 9, y = yoe + era * 400 + (m <= 2);
	int n = snprintf(buf, sizeof buf, "%04ld-%02ld-%02ld", y, m, d);
	if (seconds)
		snprintf(buf + n, sizeof buf - n, " %02ld:%02ld:%02ld", seconds / 3600, seconds / 60 % 60, seconds % 60);
	return buf;
}

/* ---- formulas ---- */

std::shared_ptr<Expr> ParseExpr(Job *j, const std::string &text, int scope, std::string &error)
{
	Parser p;
	p.job = j;
	p.scope = scope;
	if (!Tokenize(text, p.tokens, error))
		return nullptr;
	std::unique_ptr<Node> root = p.Or();
	if (root && p.Peek().type != Token::End)
		root = p.Expected("end of expression");
	if (!root)
		return error = p.error, nullptr;
	std::shared_ptr<Expr> e(new Expr);
	e->root = std::move(root);
	e->scope = scope;
	return e;
}

bool EvalExpr(Job *j, const Expr &e, Value &result, std::string &error)
{
	return Eval(j, e.scope, *e.root, result, error, false);
}

Value::Kind ExprType(const Expr &e)
{
	return e.root->kind;
}

void ExprNames(const Expr &e, std::vector<std::string> &names)
{
	CollectNames(*e.root, names);
}

/* ---- the calls ---- */

int LlExprParse(int hJob, const llchar *pszExpr, int bIncludeFields)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlExprParse", hJob);
	std::string text = U8(pszExpr), error;
	std::shared_ptr<Expr> e = ParseExpr(j, text, EXPR_VARIABLES | (bIncludeFields ? EXPR_FIELDS : 0), error);
	if (!e)
	{
		j->exprError = error;
		Log(j, "LlExprParse expr=%s fields=%d -> 0 error=%s", Quote(text).c_str(), bIncludeFields ? 1 : 0, Quote(error).c_str());
		return 0;
	}
	int h = j->nextExpr++;
	j->exprs[h] = e;
	Log(j, "LlExprParse expr=%s fields=%d -> %d", Quote(text).c_str(), bIncludeFields ? 1 : 0, h);
	return h;
}

int LlExprEvaluateVar(int hJob, int hExpr, void *pVariant)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlExprEvaluateVar", hJob);
	auto it = j->exprs.find(hExpr);
	if (it == j->exprs.end() || !pVariant)
	{
		Log(j, "LlExprEvaluateVar expr=%d -> error=\"no such expression\"", hExpr);
		return -18;
	}
	std::shared_ptr<Expr> e = it->second;               /* kept alive should a callback free it */
	Value v;
	std::string error;
	if (!EvalExpr(j, *e, v, error))
	{
		j->exprError = error;
		Log(j, "LlExprEvaluateVar expr=%d -> error=%s", hExpr, Quote(error).c_str());
		return -19;
	}
	Log(j, "LlExprEvaluateVar expr=%d -> %s %s", hExpr, KindName(v.kind), v.kind == Value::Text ? Quote(v.text).c_str() : ValueText(v).c_str());
	WriteVariant(pVariant, v);
	return 0;
}

int LlExprFree(int hJob, int hExpr)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlExprFree", hJob);
	Log(j, "LlExprFree expr=%d", hExpr);
	return j->exprs.erase(hExpr) ? 0 : -18;
}

int LlExprError(int hJob, llchar *buf, int size)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlExprError", hJob);
	Log(j, "LlExprError -> %s", Quote(j->exprError).c_str());
	return CopyOut(j->exprError, buf, size);
}

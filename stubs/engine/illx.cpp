/*
 * Stand-in for the native report engine (not the real engine): the application's designer
 * functions and designer objects, called through COM as the wrapper exposes them.
 *
 * The LLXInterface option holds the application's IUnknown. It is asked for
 * IDesignerFunctionEnumeration / IDesignerObjectEnumeration, whose Next(1, &variant, &count) gives
 * one item a call (count 0 after the last; the application then starts over), and each item for
 * ILLXFunction / ILLXObject (GUIDs and vtable order: src/LlxInterfaces.cs, src/ILLXObject.cs).
 * Every hook enumerates afresh and keeps the items AddRef'ed only while it runs. Strings are BSTRs
 * as Mono makes them (malloc'ed, a 4-byte byte length before the text; freed with free(p - 4)).
 * Arguments are VARIANTs by value: text VT_BSTR, number VT_R8, boolean VT_BOOL, and a date as VT_R8
 * holding the OLE date (Mono turns a VT_DATE argument into null). A result is read with the field
 * type the function reports (a number, boolean or date given as text is parsed: invariant numbers,
 * dates as y-m-d, m/d/y or d.m.y with an optional h:m:s and AM/PM).
 *
 * Log lines:
 *   ILLX CheckSyntax ADD2(2, 3) -> Number                  (or -> error="...")
 *   ILLX Execute ADD2(2, 3) -> Number 5                     (Text "x", Bool True, Date 2024-01-31;
 *                                                            or -> error="...")
 *   Designer function ADD2(Numerisch, Numerisch)<TAB>Numerisch<TAB>Adds two numbers
 *   Designer function ADD2 group="Math" description="Math"
 *   Designer function ADD2 parameter=1 type=Double hint="first" values="1\t2"
 *   Designer object name="Stamp" description="A stamp"
 *   ILLX Draw object name="Stamp" rect=10,20,110,70        (or -> unknown object)
 * The signature line is GetDescr's text without its braces; a hidden function is not listed.
 */
#include "engine.h"

#include <algorithm>
#include <cctype>
#include <cstdlib>
#include <cstring>
#include <strings.h>

namespace {

struct Guid { uint32_t a; uint16_t b, c; uint8_t d[8]; };
const Guid IID_ILLXFunction = { 0xe3fb641e, 0x42ad, 0x47ed, { 0x87, 0xdb, 0xc7, 0xfe, 0x23, 0x80, 0x75, 0x03 } };
const Guid IID_FunctionEnumeration = { 0xdf0938ae, 0x0b26, 0x40a6, { 0x97, 0x03, 0xc7, 0xaa, 0xfc, 0xc4, 0x0f, 0xcf } };
const Guid IID_ObjectEnumeration = { 0x0c29c79b, 0x25cb, 0x47af, { 0xa0, 0xc7, 0xf2, 0x41, 0x4d, 0x59, 0x23, 0x52 } };
const Guid IID_ILLXObject = { 0x42f4389f, 0x4679, 0x45f0, { 0x94, 0xca, 0x57, 0x9d, 0x9c, 0xcf, 0x81, 0x3f } };

typedef llchar *BSTR;
enum { VT_EMPTY = 0, VT_I4 = 3, VT_R8 = 5, VT_DATE = 7, VT_BSTR = 8, VT_DISPATCH = 9, VT_BOOL = 11, VT_UNKNOWN = 13 };

struct VARIANT
{
	uint16_t vt, reserved[3];
	union { int32_t i4; int16_t boolVal; double r8; BSTR bstr; struct IUnknown *unk; };
	void *record;
};

/* The interfaces as vtables: a class of pure virtual functions has the same layout (Itanium ABI). */
struct IUnknown
{
	virtual int QueryInterface(const Guid *iid, void **out) = 0;
	virtual uint32_t AddRef() = 0;
	virtual uint32_t Release() = 0;
};

struct IEnumeration : IUnknown                              /* both enumerations: Next, Skip, Reset, Clone */
{
	virtual void Next(int size, VARIANT *item, int *count) = 0;
};

struct ILLXFunction : IUnknown
{
	virtual int SetLLJob(int hJob, int base) = 0;
	virtual int SetOption(int option, int value) = 0;
	virtual int GetOption(int option, int *value) = 0;
	virtual int GetName(BSTR *name) = 0;
	virtual int GetDescr(BSTR *descr) = 0;
	virtual int GetGroups(BSTR *groups) = 0;
	virtual int GetGroupDescr(BSTR group, BSTR *descr) = 0;
	virtual int GetParaCount(int *minParas, int *maxParas) = 0;
	virtual int GetParaTypes(int *res, int *arg1, int *arg2, int *arg3, int *arg4) = 0;
	virtual int CheckSyntax(BSTR *error, int *typeRes, int *typeResLL, int *decs, int args, VARIANT a1, VARIANT a2, VARIANT a3, VARIANT a4) = 0;
	virtual int Execute(VARIANT *res, int *typeRes, int *typeResLL, int *decs, int args, VARIANT a1, VARIANT a2, VARIANT a3, VARIANT a4) = 0;
	virtual int GetVisibleFlag(int16_t *visible) = 0;
	virtual int GetParaValueHint(int para, BSTR *hint, BSTR *tabbedList) = 0;
};

struct ILLXObject : IUnknown
{
	virtual int GetName(BSTR *name) = 0;
	virtual int GetDescr(BSTR *descr) = 0;
	virtual int Draw(int64_t hdc, int left, int top, int right, int bottom) = 0;
};

BSTR MakeBstr(const std::string &s)
{
	std::u16string u = U16(s);
	uint32_t bytes = (uint32_t)(u.size() * sizeof(llchar));
	char *block = (char *)malloc(4 + bytes + sizeof(llchar));
	memcpy(block, &bytes, 4);
	memcpy(block + 4, u.c_str(), bytes + sizeof(llchar));
	return (BSTR)(block + 4);
}

void FreeBstr(BSTR b)
{
	if (b)
		free((char *)b - 4);
}

std::string TakeBstr(BSTR b)
{
	std::string s = U8(b);
	FreeBstr(b);
	return s;
}

/* The string a method gives through its BSTR out parameter. */
template <class Call> std::string Out(Call call)
{
	BSTR b = nullptr;
	call(&b);
	return TakeBstr(b);
}

void ClearVariant(VARIANT &v)
{
	if (v.vt == VT_BSTR)
		FreeBstr(v.bstr);
	else if ((v.vt == VT_UNKNOWN || v.vt == VT_DISPATCH) && v.unk)
		v.unk->Release();
	v.vt = VT_EMPTY;
}

VARIANT ToVariant(const Value &v)
{
	VARIANT r = {};
	r.vt = v.kind == Value::Text ? VT_BSTR : v.kind == Value::Bool ? VT_BOOL : VT_R8;
	if (v.kind == Value::Text)
		r.bstr = MakeBstr(v.text);
	else if (v.kind == Value::Bool)
		r.boolVal = v.boolean ? -1 : 0;
	else
		r.r8 = v.number;
	return r;
}

/* A number in text, its decimal separator a point or a comma (.NET's ToString in the current culture). */
double TextNumber(std::string s)
{
	std::replace(s.begin(), s.end(), ',', '.');
	return ParseNumber(s);
}

/* Whether the process's locale (where Mono takes its culture from) writes d/m/y: any but unset, C, POSIX, en_US. */
bool DayFirst()
{
	const char *vars[] = { "LC_ALL", "LC_TIME", "LANG" };
	std::string locale;
	for (const char *var : vars)
		if (locale.empty() && getenv(var))
			locale = getenv(var);
	locale = locale.substr(0, locale.find_first_of(".@"));
	return !locale.empty() && locale != "C" && locale != "POSIX" && locale != "en_US";
}

/* A date in text: y-m-d, m/d/y (d/m/y by the locale) or d.m.y, then h:m[:s] [AM|PM]; a plain number is the OLE date. */
double TextDate(const std::string &s)
{
	size_t sep = s.find_first_of("-/.", s.find_first_of("0123456789"));
	if (sep == std::string::npos || (s[sep] == '.' && s.find('.', sep + 1) == std::string::npos))
		return ParseNumber(s);
	long n[6] = { 0 }, count = 0;
	for (const char *p = s.c_str(); *p && count < 6;)
		if (isdigit((unsigned char)*p))
			n[count++] = strtol(p, (char **)&p, 10);
		else
			p++;
	long y = s[sep] == '-' ? n[0] : n[2], m = s[sep] == '.' ? n[1] : s[sep] == '-' ? n[1] : n[0], d = s[sep] == '/' ? n[1] : s[sep] == '.' ? n[0] : n[2];
	if (s[sep] == '/' && DayFirst())
		std::swap(m, d);
	long h = n[3] % 12 + (strcasestr(s.c_str(), "PM") ? 12 : strcasestr(s.c_str(), "AM") ? 0 : n[3] / 12 * 12);
	y -= m <= 2;                                            /* days from 1970-01-01, then the OLE epoch */
	long era = (y >= 0 ? y : y - 399) / 400, yoe = y - era * 400, doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
	long days = era * 146097 + yoe * 365 + yoe / 4 - yoe / 100 + doy - 719468;
	return days + 25569 + (h * 3600 + n[4] * 60 + n[5]) / 86400.0;
}

/* The result VARIANT as a value of the reported field type. */
Value FromVariant(const VARIANT &v, int fieldType)
{
	Value raw = v.vt == VT_BSTR ? MakeText(U8(v.bstr)) : v.vt == VT_R8 ? MakeNumber(v.r8) : v.vt == VT_I4 ? MakeNumber(v.i4)
		: v.vt == VT_BOOL ? MakeBool(v.boolVal != 0) : v.vt == VT_DATE ? MakeDate(v.r8) : MakeText("");
	bool text = raw.kind == Value::Text;
	switch (fieldType)
	{
	case LL_NUMERIC:
		return text ? MakeNumber(TextNumber(raw.text)) : MakeNumber(raw.kind == Value::Bool ? raw.boolean : raw.number);
	case LL_BOOLEAN:
		return text ? MakeBool(strcasecmp(raw.text.c_str(), "true") == 0 || raw.text == "1") : MakeBool(raw.kind == Value::Bool ? raw.boolean : raw.number != 0);
	case LL_DATE:
		return MakeDate(text ? TextDate(raw.text) : raw.number);
	default:
		return MakeText(ValueText(raw));
	}
}

std::string ValueLog(const Value &v)
{
	return std::string(KindName(v.kind)) + " " + (v.kind == Value::Text ? Quote(v.text) : ValueText(v));
}

std::string CallLog(const std::string &name, const std::vector<Value> &args)
{
	std::string s = name + "(";
	for (size_t i = 0; i < args.size(); i++)
		s += (i ? ", " : "") + (args[i].kind == Value::Text ? Quote(args[i].text) : ValueText(args[i]));
	return s + ")";
}

/* The application's items of one enumeration, each asked for iid; AddRef'ed while this lives. */
template <class T> struct Items
{
	std::vector<T *> list;

	Items(Job *j, const Guid &enumeration, const Guid &iid)
	{
		IUnknown *base = (IUnknown *)GetOption(j, LL_OPTION_LLXINTERFACE);
		IEnumeration *e = nullptr;
		if (!base || base->QueryInterface(&enumeration, (void **)&e) != 0 || !e)
			return;
		for (;;)
		{
			VARIANT v = {};
			int count = 0;
			e->Next(1, &v, &count);
			void *item = nullptr;
			if (count > 0 && (v.vt == VT_UNKNOWN || v.vt == VT_DISPATCH) && v.unk && v.unk->QueryInterface(&iid, &item) == 0 && item)
				list.push_back((T *)item);
			ClearVariant(v);
			if (count <= 0)
				break;
		}
		e->Release();
	}
	Items(const Items &) = delete;
	~Items()
	{
		for (T *p : list)
			p->Release();
	}
	T *Find(const std::string &name) const
	{
		for (T *p : list)
			if (strcasecmp(Out([&](BSTR *b) { p->GetName(b); }).c_str(), name.c_str()) == 0)
				return p;
		return nullptr;
	}
};

typedef Items<ILLXFunction> Functions;
typedef Items<ILLXObject> Objects;

Functions FunctionsOf(Job *j)
{
	return Functions(j, IID_FunctionEnumeration, IID_ILLXFunction);
}

Objects ObjectsOf(Job *j)
{
	return Objects(j, IID_ObjectEnumeration, IID_ILLXObject);
}

/* The four argument VARIANTs (VT_EMPTY beyond the arguments given). */
struct Args
{
	VARIANT v[4] = {};
	explicit Args(const std::vector<Value> &args)
	{
		for (size_t i = 0; i < args.size() && i < 4; i++)
			v[i] = ToVariant(args[i]);
	}
	~Args()
	{
		for (VARIANT &a : v)
			ClearVariant(a);
	}
};

Value::Kind KindOfFieldType(int type)
{
	return type == LL_NUMERIC ? Value::Number : type == LL_DATE ? Value::Date : type == LL_BOOLEAN ? Value::Bool : Value::Text;
}

const char *ParamTypeName(int type)
{
	static const char *const names[] = { "?", "Double", "Date", "String", "Bool", "Drawing", "Barcode", "All", "GString", "UTF8" };
	return names[type >= 1 && type <= 9 ? type : 0];
}

} // namespace

bool IllxFindFunction(Job *j, const std::string &name, int &minArgs, int &maxArgs)
{
	Functions functions = FunctionsOf(j);
	ILLXFunction *f = functions.Find(name);
	if (f)
		f->GetParaCount(&minArgs, &maxArgs);
	return f != nullptr;
}

bool IllxCheckSyntax(Job *j, const std::string &name, const std::vector<Value> &args, Value::Kind &resultType, std::string &error)
{
	Functions functions = FunctionsOf(j);
	ILLXFunction *f = functions.Find(name);
	if (!f)
		return error = "Unknown function: " + name, false;
	Args a(args);
	BSTR message = nullptr;
	int typeRes = 0, typeResLL = LL_TEXT, decs = 0;
	int hr = f->CheckSyntax(&message, &typeRes, &typeResLL, &decs, (int)args.size(), a.v[0], a.v[1], a.v[2], a.v[3]);
	error = TakeBstr(message);
	bool ok = hr == 0 && error.empty() && typeRes != -1;
	resultType = KindOfFieldType(typeResLL);
	if (ok)
		Log(j, "ILLX CheckSyntax %s -> %s", CallLog(name, args).c_str(), KindName(resultType));
	else
		Log(j, "ILLX CheckSyntax %s -> error=%s", CallLog(name, args).c_str(), Quote(error).c_str());
	return ok;
}

bool IllxExecute(Job *j, const std::string &name, const std::vector<Value> &args, Value &result, std::string &error)
{
	Functions functions = FunctionsOf(j);
	ILLXFunction *f = functions.Find(name);
	if (!f)
		return error = "Unknown function: " + name, false;
	Args a(args);
	VARIANT res = {};
	int typeRes = 0, typeResLL = LL_TEXT, decs = 0;
	int hr = f->Execute(&res, &typeRes, &typeResLL, &decs, (int)args.size(), a.v[0], a.v[1], a.v[2], a.v[3]);
	result = FromVariant(res, typeResLL);
	ClearVariant(res);
	if (hr != 0)
	{
		error = name + ": execution failed";
		Log(j, "ILLX Execute %s -> error=%s", CallLog(name, args).c_str(), Quote(error).c_str());
		return false;
	}
	Log(j, "ILLX Execute %s -> %s", CallLog(name, args).c_str(), ValueLog(result).c_str());
	return true;
}

void IllxDesignerList(Job *j)
{
	Functions functions = FunctionsOf(j);
	for (ILLXFunction *f : functions.list)
	{
		f->SetLLJob(j->handle, 0);
		f->SetOption(1, j->language);
		std::string name = Out([&](BSTR *b) { f->GetName(b); });
		std::string descr = Out([&](BSTR *b) { f->GetDescr(b); });
		std::string groups = Out([&](BSTR *b) { f->GetGroups(b); });
		std::vector<std::pair<std::string, std::string>> groupLines;
		for (size_t at = 0; !groups.empty() && at <= groups.size();)
		{
			size_t end = std::min(groups.find('\t', at), groups.size());
			std::string group = groups.substr(at, end - at);
			BSTR g = MakeBstr(group);
			groupLines.push_back({ group, Out([&](BSTR *b) { f->GetGroupDescr(g, b); }) });
			FreeBstr(g);
			at = end + 1;
		}
		int16_t visible = 0;
		int minParas = 0, maxParas = 0, types[5] = { 0 };
		f->GetVisibleFlag(&visible);
		f->GetParaCount(&minParas, &maxParas);
		f->GetParaTypes(&types[0], &types[1], &types[2], &types[3], &types[4]);
		std::vector<std::string> paraLines;
		for (int i = 0; i < maxParas && i < 4; i++)
		{
			BSTR hint = nullptr, values = nullptr;
			f->GetParaValueHint(i, &hint, &values);
			paraLines.push_back(name + " parameter=" + std::to_string(i + 1) + " type=" + ParamTypeName(types[i + 1])
				+ " hint=" + Quote(TakeBstr(hint)) + " values=" + Quote(TakeBstr(values)));
		}
		if (!visible)
			continue;
		std::string shown;
		for (char c : descr)
			if (c != '{' && c != '}')
				shown += c;
		Log(j, "Designer function %s", shown.c_str());
		for (const auto &g : groupLines)
			Log(j, "Designer function %s group=%s description=%s", name.c_str(), Quote(g.first).c_str(), Quote(g.second).c_str());
		for (const std::string &line : paraLines)
			Log(j, "Designer function %s", line.c_str());
	}
	Objects objects = ObjectsOf(j);
	for (ILLXObject *o : objects.list)
		Log(j, "Designer object name=%s description=%s", Quote(Out([&](BSTR *b) { o->GetName(b); })).c_str(),
			Quote(Out([&](BSTR *b) { o->GetDescr(b); })).c_str());
}

std::vector<std::string> IllxObjectNames(Job *j)
{
	std::vector<std::string> names;
	Objects objects = ObjectsOf(j);
	for (ILLXObject *o : objects.list)
		names.push_back(Out([&](BSTR *b) { o->GetName(b); }));
	return names;
}

void IllxDrawObject(Job *j, const std::string &name, intptr_t hdc, const LLRECT &rect)
{
	Objects objects = ObjectsOf(j);
	ILLXObject *o = objects.Find(name);
	if (!o)
		return Log(j, "ILLX Draw object name=%s -> unknown object", Quote(name).c_str());
	Log(j, "ILLX Draw object name=%s rect=%d,%d,%d,%d", Quote(name).c_str(), rect.left, rect.top, rect.right, rect.bottom);
	o->Draw((int64_t)hdc, rect.left, rect.top, rect.right, rect.bottom);
}

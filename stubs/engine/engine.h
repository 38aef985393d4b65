/*
 * Stand-in for the native report engine (not the real engine): the internal header shared by its
 * parts (core.cpp: jobs, options, log, data; expr.cpp: formulas; designer.cpp; print.cpp;
 * illx.cpp: the application's designer functions). Strings are UTF-8 std::string inside, UTF-16
 * (llchar) at the public calls.
 */
#ifndef LL12ENGINE_INTERNAL_H
#define LL12ENGINE_INTERNAL_H

#include "ll12engine.h"

#include <map>
#include <memory>
#include <mutex>
#include <string>
#include <vector>

/* ---- strings ---- */
std::string U8(const llchar *s);                            /* NULL gives "" */
std::u16string U16(const std::string &s);
/* Copies s into (buf, size) UTF-16 units with the terminator; gives the whole length. */
int CopyOut(const std::string &s, llchar *buf, int size);
/* A malloc'ed UTF-16 copy, for callback structures (freed with free()). */
llchar *MallocU16(const std::string &s);
/* After a callback: frees the string the engine sent unless the wrapper replaced it (under Mono the
   replacement, written by StructureToPtr(..., true), points into managed memory and is not ours) */
void FreeIfOurs(llchar *sent, llchar *now);
/* For the log: "text" with \" \\ \n \r \t \xNN escaped; Quote(NULL) gives null. */
std::string Quote(const std::string &s);
std::string Quote(const llchar *s);
const char *FieldTypeName(int type);                        /* Text, Numeric, ... Drawing_UserObject_Dialog */

/* ---- jobs ---- */
struct Definition
{
	std::string name;
	std::string contents;                                   /* the text given (empty for a handle) */
	intptr_t handle = 0;
	bool isHandle = false;
	int type = LL_TEXT;                                     /* LL_TEXT ... LL_DRAWING_USEROBJ_DLG */
};

enum { DEF_VARIABLES, DEF_FIELDS, DEF_CHARTFIELDS };        /* index of Job::defs */

struct DbRelation { std::string child, parent, name; };
struct DbSortOrder { std::string table, id, display; };

struct Expr;                                                /* a parsed formula (expr.cpp) */
struct PrintState;                                          /* the print part's state (print.cpp) */
void PrintStateFree(PrintState *state);                     /* print.cpp; called when the job closes */

struct Job
{
	int handle = -1;                                        /* -1: the defaults of jobs opened later */
	int language = LL_LANGUAGE_ENGLISH;                     /* LL_LANGUAGE_GERMAN or ENGLISH */
	std::map<int, intptr_t> options;                        /* every option, defaults included */
	std::map<int, std::string> optionStrings;
	int debug = 0;                                          /* LL_DEBUG_ENABLED | LL_DEBUG_LOGTOFILE */
	int dlgboxMode = 0;
	LLCALLBACK callback = nullptr;
	std::vector<Definition> defs[3];                        /* in definition order */
	std::vector<std::string> tables;
	std::vector<DbRelation> relations;
	std::vector<DbSortOrder> sortOrders;
	std::string masterTable;
	std::vector<std::pair<std::string, std::string>> dictionary;   /* name -> display name */
	bool projectLoaded = false;                             /* see SetUsedNames */
	std::vector<std::string> usedNames;
	std::map<int, std::shared_ptr<Expr>> exprs;             /* LlExprParse handles */
	int nextExpr = 1;
	std::string exprError;                                  /* for LlExprError */
	PrintState *print = nullptr;                            /* owned by print.cpp */
	Job() = default;
	Job(const Job &) = delete;
	Job &operator=(const Job &) = delete;
	~Job() { if (print) PrintStateFree(print); }
};
void EndPrintLeftOpen(Job *j);                              /* print.cpp: a print without LlPrintEnd ends, writing nothing */

/* The one lock of the engine (recursive); GetJob, job open/close, the defaults and Log take it. */
std::recursive_mutex &EngineLock();
/* The job of a handle, or nullptr (the call then returns BadJob(...), i.e. -1). */
Job *GetJob(int h);
/* GetJob, but -1 gives the defaults (for options, option strings, debug mode, dialog mode). */
Job *GetJobOrDefaults(int h);
int BadJob(const char *function, int h);                    /* logs "<function> job=<h>: bad job handle", gives -1 */
intptr_t GetOption(Job *j, int option);
std::string GetOptionString(Job *j, int option);

/* One line to the job's log (the LogFilePath file with LogToFile, else stderr; nothing when the
   debug mode is disabled). j == nullptr logs with the defaults' mode. */
void Log(Job *j, const char *fmt, ...) __attribute__((format(printf, 2, 3)));
/* Calls the application's callback: its answer, or 0 when none is set. */
int Callback(Job *j, int msg, intptr_t lParam);

/* Names compare without case (ASCII) unless VarsCaseSensitive. */
bool NamesEqual(Job *j, const std::string &a, const std::string &b);
const Definition *FindDefinition(Job *j, int set, const std::string &name);
/* The "used" rule: until SetUsedNames, every name is used; after it only the names given (a
   trailing '*' in the asked name matches every name with that prefix). UnloadProject (at the
   print's end or a definition start) undoes it. */
void SetUsedNames(Job *j, const std::vector<std::string> &names);
void UnloadProject(Job *j);
int IsUsed(Job *j, const std::string &name);

/* ---- values and formulas (expr.cpp) ---- */
struct Value
{
	enum Kind { Text, Number, Bool, Date };
	Kind kind = Text;
	std::string text;
	double number = 0;                                      /* Number, and Date as an OLE date */
	bool boolean = false;
};
Value MakeText(const std::string &s);
Value MakeNumber(double d);
Value MakeBool(bool b);
Value MakeDate(double oleDate);
Value EmptyValue(Value::Kind kind);                         /* "", 0, false, date 0 */
Value DefinitionValue(const Definition &d);                 /* by the field type; drawings etc. as text */
const char *KindName(Value::Kind kind);                     /* Text, Number, Bool, Date */
std::string ValueText(const Value &v);                      /* 3.5, True, 2024-01-31[ 12:00:00] */
double ParseNumber(const std::string &s);                   /* invariant; 0 when it is no number */

enum { EXPR_VARIABLES = 1, EXPR_FIELDS = 2, EXPR_CHARTFIELDS = 4,
	EXPR_ANYNAME = 8 };                                     /* ANYNAME: unknown names parse (as text) */
/* Parses with the names of the given sets (as they are defined now); nullptr with the error. */
std::shared_ptr<Expr> ParseExpr(Job *j, const std::string &text, int scope, std::string &error);
/* Evaluates with the current definitions (a name no longer defined gives its type's empty value). */
bool EvalExpr(Job *j, const Expr &e, Value &result, std::string &error);
Value::Kind ExprType(const Expr &e);                        /* the result type known at parse time */
void ExprNames(const Expr &e, std::vector<std::string> &names);   /* variable/field names it uses */

/* ---- designer functions (illx.cpp): a call NAME(args) that is not built in ---- */
/* true when the application declares NAME (found through the LLXInterface option); its argument range */
bool IllxFindFunction(Job *j, const std::string &name, int &minArgs, int &maxArgs);
/* CheckSyntax with sample arguments: false with the error text; else the result type */
bool IllxCheckSyntax(Job *j, const std::string &name, const std::vector<Value> &args, Value::Kind &resultType, std::string &error);
/* Execute: the value with the type the function reports, or false with the error text */
bool IllxExecute(Job *j, const std::string &name, const std::vector<Value> &args, Value &result, std::string &error);
/* The designer: logs the application's functions (as the designer lists them) and objects */
void IllxDesignerList(Job *j);
/* The names of the application's designer objects (a new project places one of each) */
std::vector<std::string> IllxObjectNames(Job *j);
/* Printing: has the designer object NAME draw itself into the page's HDC and rectangle */
void IllxDrawObject(Job *j, const std::string &name, intptr_t hdc, const LLRECT &rect);

#endif

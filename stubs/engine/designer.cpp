/*
 * Stand-in for the native report engine (not the real engine): the designer and its file dialog.
 * No window is shown: the file dialog confirms the proposed file, and the designer plays one short
 * session and logs what it would show. Log lines, in the order of a session:
 *   LlSelectFileDlgTitleEx title="Open" type=0x2 file="a.lst" -> confirmed   (or -> aborted)
 *   LlDefineLayout title="Designer" type=0x2 file="a.lst"
 *   Designer refused: LicensingInfo is set -> -105
 *   Designer project file="a.lst" -> new                         (-> loaded, or -> error -24)
 *   Callback ModifyMenu menu=0x1
 *   Callback EnableMenu menu=0x1
 *   Callback ShowHelp type=Context context=1 -> 0                (only with HelpAvailable)
 *   Designer variable name="Customers.Name" type=Text display="Kunden.Name"
 *   Callback VariableHelpText name="Customers.Name" -> text      (-> none when it answers 0)
 *   Designer field name="Orders.Date" type=Date display="Orders.Datum"   (then its VariableHelpText)
 *   Designer chart field name="Sales" type=Numeric display="Sales"
 *   Designer table name="Orders" display="Bestellungen"
 *   Designer relation child="Orders" parent="Customers" relation="CustomersOrders"
 *   Designer sort order table="Orders" id="Date ASC" display="Datum [+]"
 *   Designer master table="Customers"
 *   (the designer functions and objects: illx.cpp)
 *   Designer project type=List text=3 columns=2 tables=0 chart=0 userobjects=1 objects=0
 *   Callback EditUserObject name="Sig" parameters="" -> parameters="red"
 *   Designer expression "Customers.Name" -> ok                   (or -> error="Unknown name: X")
 *   Callback SelectMenu command=1 -> 0                           (1: the application saves;
 *   Designer save left to the application                         the session ends here)
 *   Callback InfoMeter type=0 total=100 current=0
 *   Designer saved file="a.lst"                                  (or -> error -24)
 *   Callback InfoMeter type=0 total=100 current=100
 *   Callback SaveFilename file="a.lst"
 *   Designer last file key="software/evrilix/.../app" file="a.lst"   (or -> not written)
 */
#include "engine.h"
#include "project.h"

#include <cctype>
#include <cstdlib>
#include <fstream>
#include <functional>
#include <pwd.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

namespace {

enum { MENU_HANDLE = 1, HELP_CONTEXT_ID = 1, SAVE_COMMAND = 1 };

/* The display name: the whole name's own entry, else each part of the name between . : @ through
   the dictionary. */
std::string DisplayName(Job *j, const std::string &name)
{
	for (const auto &entry : j->dictionary)
		if (NamesEqual(j, entry.first, name))
			return entry.second;
	std::string out, part;
	auto flush = [&]() {
		for (const auto &entry : j->dictionary)
			if (NamesEqual(j, entry.first, part))
				return void(out += entry.second);
		out += part;
	};
	for (char c : name)
		if (c == '.' || c == ':' || c == '@')
			flush(), out += c, part.clear();
		else
			part += c;
	flush();
	return out;
}

/* The names of the definitions that belong to the table: <table>.<column> */
std::vector<std::string> TableColumns(Job *j, const std::string &table)
{
	std::vector<std::string> columns;
	for (const Definition &d : j->defs[DEF_FIELDS])
		if (d.name.size() > table.size() + 1 && d.name[table.size()] == '.' && NamesEqual(j, d.name.substr(0, table.size()), table))
			columns.push_back(d.name);
	return columns;
}

/* The table tree of the tables added: the master table's children (joined to it) as roots when one
   is set, else the tables that are no relation's child; under each its children by relation. */
void BuildTables(Job *j, Project &p)
{
	std::vector<std::string> path;
	std::function<void(const std::string &, const std::string &, int)> add = [&](const std::string &table, const std::string &relation, int depth) {
		bool added = false;
		for (const std::string &t : j->tables)
			added = added || NamesEqual(j, t, table);
		for (const std::string &seen : path)
			added = added && !NamesEqual(j, seen, table);   /* not on the path: no relation cycle */
		if (!added)
			return;
		ProjectTable t;
		t.depth = depth;
		t.name = table;
		t.relation = relation;
		t.columns = TableColumns(j, table);
		p.tables.push_back(t);
		path.push_back(table);
		for (const DbRelation &r : j->relations)
			if (NamesEqual(j, r.parent, table))
				add(r.child, r.name, depth + 1);
		path.pop_back();
	};
	if (!j->masterTable.empty())
	{
		path.push_back(j->masterTable);
		for (const DbRelation &r : j->relations)
			if (NamesEqual(j, r.parent, j->masterTable))
				add(r.child, r.name, 0);
		return;
	}
	for (const std::string &table : j->tables)
	{
		bool child = false;
		for (const DbRelation &r : j->relations)
			child = child || NamesEqual(j, r.child, table);
		if (!child)
			add(table, "", 0);
	}
}

/* The program's name as Mono's Process.ProcessName gives it: the first argument that ends in .exe
   without it, else the executable's file name. */
std::string ProcessName()
{
	std::ifstream in("/proc/self/cmdline", std::ios::binary);
	std::string arg;
	while (std::getline(in, arg, '\0'))
		if (arg.size() > 4 && strcasecmp(arg.c_str() + arg.size() - 4, ".exe") == 0)
			return arg.substr(arg.rfind('/') + 1, arg.size() - 4 - (arg.rfind('/') + 1));
	char exe[4096];
	ssize_t n = readlink("/proc/self/exe", exe, sizeof exe - 1);
	std::string path(exe, n > 0 ? n : 0);
	return path.substr(path.rfind('/') + 1);
}

/* Records the last designed file where ListLabel.LastDesignerFile reads it: the current user's
   registry key that it names, which Mono keeps in ~/.mono/registry/CurrentUser/<key path in lower
   case>/values.xml. */
void RecordLastFile(Job *j, const std::string &file)
{
	const char *home = getenv("HOME");
	struct passwd *pw = home && *home ? nullptr : getpwuid(getuid());
	std::string key = "software/evrilix/cmbtll/" + ProcessName();
	for (char &c : key)
		c = tolower((unsigned char)c);
	std::string dir = std::string(home && *home ? home : pw ? pw->pw_dir : "/tmp") + "/.mono/registry/CurrentUser/" + key;
	for (size_t at = dir.find('/', 1); at != std::string::npos; at = dir.find('/', at + 1))
		mkdir(dir.substr(0, at).c_str(), 0700);
	mkdir(dir.c_str(), 0700);
	std::string text;
	for (char c : file)
		text += c == '&' ? "&amp;" : c == '<' ? "&lt;" : c == '>' ? "&gt;" : std::string(1, c);
	std::ofstream out(dir + "/values.xml", std::ios::trunc);
	out << "<values>\n  <value name=\"LastFile\" type=\"string\">" << text << "</value>\n</values>\n";
	out.close();
	Log(j, "Designer last file key=%s file=%s%s", Quote(key).c_str(), Quote(file).c_str(), out ? "" : " -> not written");
}

/* Writes the project: InfoMeter around the file, then SaveFilename and the last designer file. */
int Save(Job *j, const Project &p, const std::string &file)
{
	LL_METERINFO meter = { 0, 100, 0 };
	Log(j, "Callback InfoMeter type=0 total=100 current=0");
	Callback(j, LL_CMND_INFOMETER, (intptr_t)&meter);
	int rc = ProjectSave(file, p);
	Log(j, "Designer saved file=%s%s", Quote(file).c_str(), rc ? " -> error -24" : "");
	if (rc)
		return rc;
	meter.nCurrent = 100;
	Log(j, "Callback InfoMeter type=0 total=100 current=100");
	Callback(j, LL_CMND_INFOMETER, (intptr_t)&meter);
	std::u16string path = U16(file);
	Log(j, "Callback SaveFilename file=%s", Quote(file).c_str());
	Callback(j, LL_CMND_SAVEFILENAME, (intptr_t)path.c_str());
	RecordLastFile(j, file);
	return 0;
}

} // namespace

int LlSelectFileDlgTitleEx(int hJob, intptr_t hWnd, const llchar *pszTitle, int nType, llchar *buf, int size)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlSelectFileDlgTitleEx", hJob);
	bool proposed = buf && size > 0 && buf[0];
	Log(j, "LlSelectFileDlgTitleEx title=%s type=0x%x file=%s -> %s", Quote(pszTitle).c_str(), (unsigned)nType,
		Quote(proposed ? buf : nullptr).c_str(), proposed ? "confirmed" : "aborted");
	return proposed ? 0 : -99;
}

int LlDefineLayout(int hJob, intptr_t hWnd, const llchar *pszTitle, int nType, const llchar *pszFile)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlDefineLayout", hJob);
	Log(j, "LlDefineLayout title=%s type=0x%x file=%s", Quote(pszTitle).c_str(), (unsigned)nType, Quote(pszFile).c_str());
	EndPrintLeftOpen(j);
	if (!GetOptionString(j, LL_OPTIONSTRING_LICENSINGINFO).empty())
		return Log(j, "Designer refused: LicensingInfo is set -> -105"), -105;
	int type = nType & LL_PROJECT_MASK;
	if (type < LL_PROJECT_LABEL || type > LL_PROJECT_CARD)
		return -3;
	std::string file = U8(pszFile);
	if (file.empty())
		return Log(j, "Designer project file=\"\" -> error -22"), -22;

	/* load the project, or create it: the callers design new files with or without FileAlsoNew */
	Project p;
	int rc = ProjectLoad(file, p);
	Log(j, "Designer project file=%s -> %s", Quote(file).c_str(), rc == 0 ? "loaded" : rc == -22 ? "new" : "error -24");
	if (rc && rc != -22)
		return rc;
	bool isNew = rc != 0;
	if (isNew)
		p.type = type;

	Log(j, "Callback ModifyMenu menu=0x%x", MENU_HANDLE);
	Callback(j, LL_CMND_MODIFYMENU, MENU_HANDLE);
	Log(j, "Callback EnableMenu menu=0x%x", MENU_HANDLE);
	Callback(j, LL_CMND_ENABLEMENU, MENU_HANDLE);
	if (GetOption(j, LL_OPTION_HELPAVAILABLE))
	{
		int answer = Callback(j, LL_CMND_HELP, (LL_HELP_CONTEXT << 16) | HELP_CONTEXT_ID);
		Log(j, "Callback ShowHelp type=Context context=%d -> %d", HELP_CONTEXT_ID, answer);
	}

	/* what it lists */
	static const char *const setNames[] = { "variable", "field", "chart field" };
	for (int set = DEF_VARIABLES; set <= DEF_CHARTFIELDS; set++)
		for (const Definition &d : j->defs[set])
		{
			Log(j, "Designer %s name=%s type=%s display=%s", setNames[set], Quote(d.name).c_str(), FieldTypeName(d.type),
				Quote(DisplayName(j, d.name)).c_str());
			if (set == DEF_CHARTFIELDS)
				continue;
			std::u16string name = U16(d.name);
			/* the answer is the application's pointer (cut to an int): never read through it */
			int answer = Callback(j, LL_CMND_VARHELPTEXT, (intptr_t)name.c_str());
			Log(j, "Callback VariableHelpText name=%s -> %s", Quote(d.name).c_str(), answer ? "text" : "none");
		}
	for (const std::string &t : j->tables)
		Log(j, "Designer table name=%s display=%s", Quote(t).c_str(), Quote(DisplayName(j, t)).c_str());
	for (const DbRelation &r : j->relations)
		Log(j, "Designer relation child=%s parent=%s relation=%s", Quote(r.child).c_str(), Quote(r.parent).c_str(), Quote(r.name).c_str());
	for (const DbSortOrder &s : j->sortOrders)
		Log(j, "Designer sort order table=%s id=%s display=%s", Quote(s.table).c_str(), Quote(s.id).c_str(), Quote(s.display).c_str());
	if (!j->masterTable.empty())
		Log(j, "Designer master table=%s", Quote(j->masterTable).c_str());
	IllxDesignerList(j);

	/* a new project holds everything defined */
	if (isNew)
	{
		for (const Definition &d : j->defs[DEF_VARIABLES])
			p.textLines.push_back(d.name);
		if (j->tables.empty())
			for (const Definition &d : j->defs[DEF_FIELDS])
				p.columns.push_back(d.name);
		else
			BuildTables(j, p);
		for (const Definition &d : j->defs[DEF_CHARTFIELDS])
			p.chartColumns.push_back(d.name);
		p.designerObjects = IllxObjectNames(j);
	}
	Log(j, "Designer project type=%s text=%zu columns=%zu tables=%zu chart=%zu userobjects=%zu objects=%zu",
		p.type == LL_PROJECT_LABEL ? "Label" : p.type == LL_PROJECT_CARD ? "Card" : "List", p.textLines.size(),
		p.columns.size(), p.tables.size(), p.chartColumns.size(), p.userObjects.size(), p.designerObjects.size());

	/* the user objects declared with a dialog: their parameters are edited and kept */
	for (int set = DEF_VARIABLES; set <= DEF_FIELDS; set++)
		for (const Definition &d : j->defs[set])
		{
			if (d.type != LL_DRAWING_USEROBJ_DLG)
				continue;
			auto kept = p.userObjects.begin();
			while (kept != p.userObjects.end() && !NamesEqual(j, kept->first, d.name))
				++kept;
			if (kept == p.userObjects.end())
				kept = p.userObjects.insert(kept, { d.name, "" });
			LL_EDITUSEROBJ sent = { MallocU16(d.name), MallocU16(kept->second), 0 }, edit = sent;
			Callback(j, LL_CMND_EDIT_USEROBJ, (intptr_t)&edit);
			/* A string the wrapper replaced (StructureToPtr, which frees ours) points into a managed
			   string under Mono: read it at once and free only the strings still ours. */
			std::string parameters = U8(edit.pszParameters);
			Log(j, "Callback EditUserObject name=%s parameters=%s -> parameters=%s", Quote(d.name).c_str(),
				Quote(kept->second).c_str(), Quote(parameters).c_str());
			kept->second = parameters;
			FreeIfOurs(sent.pszName, edit.pszName);
			FreeIfOurs(sent.pszParameters, edit.pszParameters);
		}

	/* every expression is checked; designer-function calls ask CheckSyntax while parsing */
	auto check = [j](const std::string &text, int scope) {
		std::string error;
		bool ok = ParseExpr(j, text, scope, error) != nullptr;
		Log(j, "Designer expression %s -> %s%s", Quote(text).c_str(), ok ? "ok" : "error=", ok ? "" : Quote(error).c_str());
	};
	const int all = EXPR_VARIABLES | EXPR_FIELDS;
	for (const std::string &s : p.textLines)
		check(s, EXPR_VARIABLES);
	for (const std::string &s : p.columns)
		check(s, all);
	for (const ProjectTable &t : p.tables)
		for (const std::string &s : t.columns)
			check(s, all);
	if (!p.filter.empty())
		check(p.filter, all);
	for (const std::string &s : p.chartColumns)
		check(s, EXPR_VARIABLES | EXPR_CHARTFIELDS);

	/* save, unless the application takes the save command */
	int taken = Callback(j, LL_CMND_SELECTMENU, SAVE_COMMAND);
	Log(j, "Callback SelectMenu command=%d -> %d", SAVE_COMMAND, taken);
	if (taken)
		return Log(j, "Designer save left to the application"), 0;
	return Save(j, p, file);
}

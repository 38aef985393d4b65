/*
 * Stand-in for the native report engine (not the real engine): jobs, options, the debug log,
 * the callback registration and the data (variables, fields, chart fields, dictionary, database
 * structure).
 *
 * The debug log: one UTF-8 line per call, "<Function> key=value ...", strings in double quotes
 * (\" \\ \n \r \t \xNN escaped; a NULL string is null), calls on handle -1 (the defaults) end with
 * " job=-1", a call with an unknown handle logs "<Function> job=<h>: bad job handle". Lines:
 *   LlJobOpen language=English job=1                  (language German or English)
 *   LlJobOpenLCID lcid=1031 language=German job=2
 *   LlJobClose job=1
 *   LlSetDebug mode=Enabled|LogToFile                 (Disabled, Enabled, Enabled|LogToFile)
 *   LlSetOption option=AutoMultiPage value=1          (option names as LlOption; unknown as numbers)
 *   LlGetOption option=AutoMultiPage -> 1
 *   LlSetOptionString option=LogFilePath value="x.log" (LicensingInfo, ProjectPassword:
 *   LlGetOptionString option=LogFilePath -> "x.log"    value=(set) or (empty), never the text)
 *   LlSetNotificationCallback callback=set            (or null)
 *   LlSetDlgboxMode mode=0x1000a
 *   LlDefineVariableStart                             (LlDefineFieldStart, LlDefineChartFieldStart)
 *   LlDefineVariableExt name="Customer.Name" contents="Alice" type=Text
 *   LlDefineVariableExtHandle name="Logo" handle=0x5581 type=Drawing
 *       (likewise LlDefineFieldExt[Handle], LlDefineChartFieldExt[Handle]; types as LlFieldType)
 *   LlPrintIsVariableUsed name="Customers*" -> 1     (LlPrintIsFieldUsed, LlPrintIsChartFieldUsed)
 *   LlSetDictionaryEntry name="Customers" display="Kunden"
 *   LlDbAddTable table="Orders"                       (table=null clears the structure)
 *   LlDbAddTableRelation child="Orders" parent="Customers" relation="CustomersOrders"
 *   LlDbAddTableSortOrder table="Orders" id="Date" display="By date"
 *   LlDbSetMasterTable table="Customers"
 */
#include "engine.h"

#include <algorithm>
#include <cstdarg>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <strings.h>

namespace {

std::map<int, std::unique_ptr<Job>> g_jobs;
int g_nextJob = 1;

const char *const g_optionNames[] = { nullptr, "AddVarsToFields", "AutoMultiPage", "CallbackMask",
	"CompressStorage", "ConvertCRLF", "DelayTableHeader", "EmfResolution",
	"ExpressionSeparatorRepresentationCode", "HelpAvailable", "IncludeFontDescent", "InterCharSpacing",
	"LLXInterface", "LockNextCharRepresentationCode", "MaxRtfVersion", "MultipleTableLines",
	"NewExpressions", "NoNoTableCheck", "NoParameterCheck", "NoPrintJobSupervision",
	"OpenFileDialog_Explorer", "PhantomspaceRepresentationCode", "Preview_RectLeft", "Preview_RectTop",
	"Preview_RectWidth", "Preview_RectHeight", "Preview_Zoom_Percent", "SetCreationInfo",
	"SortVariables", "SpaceOptimization", "StorageSystem", "SupportPagebreak", "TabRepresentationCode",
	"TabStops", "TableColoring", "TextquoteRepresentationCode", "UIStyle", "Units", "UseBarcodeSizes",
	"UseChartFields", "UseHostprinter", "VarsCaseSensitive", "XlatVarnames" };
const char *const g_optionStringNames[] = { nullptr, "LicensingInfo", "LogFilePath", "ProjectPassword" };

Job &Defaults()
{
	static Job d;
	/* the DefaultValue of each option property of src/ListLabel.cs; the others are 0 */
	static bool ready = (d.options = { { LL_OPTION_AUTOMULTIPAGE, 1 }, { LL_OPTION_DELAYTABLEHEADER, 1 },
		{ LL_OPTION_EXPRSEPREPRESENTATIONCODE, 164 }, { LL_OPTION_HELPAVAILABLE, 1 },
		{ LL_OPTION_LOCKNEXTCHARREPRESENTATIONCODE, 3 }, { LL_OPTION_MAXRTFVERSION, 0x300 },
		{ LL_OPTION_MULTIPLETABLELINES, 1 }, { LL_OPTION_NEWEXPRESSIONS, 1 },
		{ LL_OPTION_OFNDIALOG_EXPLORER, 1 }, { LL_OPTION_PHANTOMSPACEREPRESENTATIONCODE, 2 },
		{ LL_OPTION_PREVIEW_RECTLEFT, -1 }, { LL_OPTION_PREVIEW_RECTTOP, -1 },
		{ LL_OPTION_PREVIEW_RECTWIDTH, 1 }, { LL_OPTION_PREVIEW_RECTHEIGHT, 1 },
		{ LL_OPTION_PREVIEW_ZOOM_PERCENT, 100 }, { LL_OPTION_SETCREATIONINFO, 1 },
		{ LL_OPTION_SORTVARIABLES, 1 }, { LL_OPTION_SPACEOPTIMIZATION, 1 },
		{ LL_OPTION_STORAGESYSTEM, 1 }, { LL_OPTION_SUPPORTPAGEBREAK, 1 },
		{ LL_OPTION_TABREPRESENTATIONCODE, 247 }, { LL_OPTION_TEXTQUOTEREPRESENTATIONCODE, 1 },
		{ LL_OPTION_XLATVARNAMES, 1 } }, true);
	(void)ready;
	return d;
}

std::string OptionName(int option)
{
	return option >= 1 && option <= LL_OPTION_XLATVARNAMES ? g_optionNames[option] : std::to_string(option);
}

std::string OptionStringName(int option)
{
	return option >= 1 && option <= LL_OPTIONSTRING_PROJECTPASSWORD ? g_optionStringNames[option] : std::to_string(option);
}

/* What the log shows of an option string: never a licence key or password. */
std::string OptionStringForLog(int option, const std::string &value)
{
	if (option == LL_OPTIONSTRING_LICENSINGINFO || option == LL_OPTIONSTRING_PROJECTPASSWORD)
		return value.empty() ? "(empty)" : "(set)";
	return Quote(value);
}

const char *DebugName(int mode)
{
	if (!(mode & LL_DEBUG_ENABLED))
		return "Disabled";
	return (mode & LL_DEBUG_LOGTOFILE) ? "Enabled|LogToFile" : "Enabled";
}

const char *LanguageName(int language)
{
	return language == LL_LANGUAGE_GERMAN ? "German" : "English";
}

const char *DefaultsTag(int h)
{
	return h == -1 ? " job=-1" : "";
}

int OpenJob(int language)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	std::unique_ptr<Job> j(new Job);
	j->handle = g_nextJob++;
	j->language = language;
	j->options = Defaults().options;
	j->optionStrings = Defaults().optionStrings;
	j->debug = Defaults().debug;
	Job *job = j.get();
	g_jobs[job->handle] = std::move(j);
	return job->handle;
}

const char *const g_setNames[] = { "Variable", "Field", "ChartField" };

int DefineStart(int h, int set)
{
	Job *j = GetJob(h);
	std::string fn = std::string("LlDefine") + g_setNames[set] + "Start";
	if (!j)
		return BadJob(fn.c_str(), h);
	Log(j, "%s", fn.c_str());
	j->defs[set].clear();
	UnloadProject(j);                                       /* the application defines anew: every name is used again */
	return 0;
}

int Define(int h, int set, const llchar *name, const llchar *contents, intptr_t handle, bool isHandle, int type)
{
	Job *j = GetJob(h);
	std::string fn = std::string("LlDefine") + g_setNames[set] + (isHandle ? "ExtHandle" : "Ext");
	if (!j)
		return BadJob(fn.c_str(), h);
	if (isHandle)
		Log(j, "%s name=%s handle=0x%llx type=%s", fn.c_str(), Quote(name).c_str(), (unsigned long long)handle, FieldTypeName(type));
	else
		Log(j, "%s name=%s contents=%s type=%s", fn.c_str(), Quote(name).c_str(), Quote(contents).c_str(), FieldTypeName(type));
	if (!name || !*name)
		return -18;
	Definition d;
	d.name = U8(name);
	d.contents = U8(contents);
	d.handle = handle;
	d.isHandle = isHandle;
	d.type = type;
	for (Definition &old : j->defs[set])
		if (NamesEqual(j, old.name, d.name))
			return old = d, 0;
	j->defs[set].push_back(d);
	return 0;
}

int IsUsedCall(int h, const char *fn, const llchar *name)
{
	Job *j = GetJob(h);
	if (!j)
		return BadJob(fn, h);
	int used = IsUsed(j, U8(name));
	Log(j, "%s name=%s -> %d", fn, Quote(name).c_str(), used);
	return used;
}

void AppendUtf8(std::string &out, char32_t c)
{
	if (c < 0x80)
		out += (char)c;
	else if (c < 0x800)
		out += (char)(0xc0 | (c >> 6)), out += (char)(0x80 | (c & 0x3f));
	else if (c < 0x10000)
		out += (char)(0xe0 | (c >> 12)), out += (char)(0x80 | ((c >> 6) & 0x3f)), out += (char)(0x80 | (c & 0x3f));
	else
		out += (char)(0xf0 | (c >> 18)), out += (char)(0x80 | ((c >> 12) & 0x3f)),
			out += (char)(0x80 | ((c >> 6) & 0x3f)), out += (char)(0x80 | (c & 0x3f));
}

} // namespace

/* ---- strings ---- */

std::string U8(const llchar *s)
{
	std::string out;
	for (; s && *s; s++)
	{
		char32_t c = *s;
		if (c >= 0xd800 && c < 0xdc00 && s[1] >= 0xdc00 && s[1] < 0xe000)
			c = 0x10000 + ((c - 0xd800) << 10) + (s[1] - 0xdc00), s++;
		AppendUtf8(out, c);
	}
	return out;
}

std::u16string U16(const std::string &s)
{
	std::u16string out;
	for (size_t i = 0; i < s.size();)
	{
		unsigned char b = s[i];
		int n = b < 0x80 ? 0 : b >= 0xf0 ? 3 : b >= 0xe0 ? 2 : b >= 0xc0 ? 1 : 0;
		char32_t c = n == 0 ? b : n == 1 ? (b & 0x1f) : n == 2 ? (b & 0x0f) : (b & 0x07);
		for (i++; n > 0 && i < s.size(); n--, i++)
			c = (c << 6) | (s[i] & 0x3f);
		if (c >= 0x10000)
			out += (char16_t)(0xd800 + ((c - 0x10000) >> 10)), out += (char16_t)(0xdc00 + ((c - 0x10000) & 0x3ff));
		else
			out += (char16_t)c;
	}
	return out;
}

int CopyOut(const std::string &s, llchar *buf, int size)
{
	std::u16string u = U16(s);
	if (buf && size > 0)
	{
		size_t n = std::min(u.size(), (size_t)size - 1);
		memcpy(buf, u.data(), n * sizeof(llchar));
		buf[n] = 0;
	}
	return (int)u.size();
}

llchar *MallocU16(const std::string &s)
{
	std::u16string u = U16(s);
	llchar *p = (llchar *)malloc((u.size() + 1) * sizeof(llchar));
	memcpy(p, u.c_str(), (u.size() + 1) * sizeof(llchar));
	return p;
}

void FreeIfOurs(llchar *sent, llchar *now)
{
	if (now == sent)
		free(sent);
}

std::string Quote(const std::string &s)
{
	std::string out = "\"";
	for (unsigned char c : s)
	{
		if (c == '"' || c == '\\')
			out += '\\', out += (char)c;
		else if (c == '\n')
			out += "\\n";
		else if (c == '\r')
			out += "\\r";
		else if (c == '\t')
			out += "\\t";
		else if (c < 0x20)
		{
			char hex[8];
			snprintf(hex, sizeof hex, "\\x%02x", c);
			out += hex;
		}
		else
			out += (char)c;
	}
	return out + "\"";
}

std::string Quote(const llchar *s)
{
	return s ? Quote(U8(s)) : "null";
}

const char *FieldTypeName(int type)
{
	static const char *const names[] = { "Text", "Numeric", "Date", "Boolean", "Drawing", "Barcode",
		"Drawing_UserObject", "Drawing_UserObject_Dialog" };
	return type >= LL_TEXT && type <= LL_DRAWING_USEROBJ_DLG ? names[type - 1] : "Unknown";
}

/* ---- jobs, log, callback ---- */

std::recursive_mutex &EngineLock()
{
	static std::recursive_mutex lock;
	return lock;
}

Job *GetJob(int h)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	auto it = g_jobs.find(h);
	return it == g_jobs.end() ? nullptr : it->second.get();
}

Job *GetJobOrDefaults(int h)
{
	return h == -1 ? &Defaults() : GetJob(h);
}

int BadJob(const char *function, int h)
{
	Log(nullptr, "%s job=%d: bad job handle", function, h);
	return -1;
}

intptr_t GetOption(Job *j, int option)
{
	auto it = j->options.find(option);
	return it == j->options.end() ? 0 : it->second;
}

std::string GetOptionString(Job *j, int option)
{
	if (option == LL_OPTIONSTRING_LOGFILEPATH)
		j = &Defaults();                                    /* the log file is the process's, whichever job set it */
	auto it = j->optionStrings.find(option);
	return it == j->optionStrings.end() ? std::string() : it->second;
}

void Log(Job *j, const char *fmt, ...)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	if (!j)
		j = &Defaults();
	if (!(j->debug & LL_DEBUG_ENABLED))
		return;
	va_list args;
	va_start(args, fmt);
	int n = vsnprintf(nullptr, 0, fmt, args);
	va_end(args);
	std::string line(n > 0 ? n : 0, '\0');
	va_start(args, fmt);
	vsnprintf(&line[0], line.size() + 1, fmt, args);
	va_end(args);
	std::string path = GetOptionString(j, LL_OPTIONSTRING_LOGFILEPATH);
	FILE *f = (j->debug & LL_DEBUG_LOGTOFILE) && !path.empty() ? fopen(path.c_str(), "a") : nullptr;
	fprintf(f ? f : stderr, "%s\n", line.c_str());
	if (f)
		fclose(f);
	else
		fflush(stderr);
}

int Callback(Job *j, int msg, intptr_t lParam)
{
	return j && j->callback ? j->callback((short)msg, lParam, 0) : 0;
}

/* ---- names and the "used" rule ---- */

bool NamesEqual(Job *j, const std::string &a, const std::string &b)
{
	if (GetOption(j, LL_OPTION_VARSCASESENSITIVE))
		return a == b;
	return a.size() == b.size() && strncasecmp(a.c_str(), b.c_str(), a.size()) == 0;
}

const Definition *FindDefinition(Job *j, int set, const std::string &name)
{
	for (const Definition &d : j->defs[set])
		if (NamesEqual(j, d.name, name))
			return &d;
	return nullptr;
}

void SetUsedNames(Job *j, const std::vector<std::string> &names)
{
	j->projectLoaded = true;
	j->usedNames = names;
}

void UnloadProject(Job *j)
{
	j->projectLoaded = false;
	j->usedNames.clear();
}

int IsUsed(Job *j, const std::string &name)
{
	if (!j->projectLoaded)
		return 1;
	bool prefix = !name.empty() && name.back() == '*';
	std::string key = prefix ? name.substr(0, name.size() - 1) : name;
	for (const std::string &used : j->usedNames)
		if (prefix ? used.size() >= key.size() && NamesEqual(j, used.substr(0, key.size()), key) : NamesEqual(j, used, key))
			return 1;
	return 0;
}

/* ---- the calls ---- */

int LlJobOpen(int nLanguage)
{
	int language = nLanguage == LL_LANGUAGE_GERMAN ? LL_LANGUAGE_GERMAN : LL_LANGUAGE_ENGLISH;
	int h = OpenJob(language);
	Log(GetJob(h), "LlJobOpen language=%s job=%d", LanguageName(language), h);
	return h;
}

int LlJobOpenLCID(int nLCID)
{
	int language = (nLCID & 0x3ff) == 0x07 ? LL_LANGUAGE_GERMAN : LL_LANGUAGE_ENGLISH;
	int h = OpenJob(language);
	Log(GetJob(h), "LlJobOpenLCID lcid=%d language=%s job=%d", nLCID, LanguageName(language), h);
	return h;
}

int LlJobClose(int hJob)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlJobClose", hJob);
	Log(j, "LlJobClose job=%d", hJob);
	g_jobs.erase(hJob);
	return 0;
}

int LlSetDebug(int hJob, int nMode)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	Job *j = GetJobOrDefaults(hJob);
	if (!j)
		return BadJob("LlSetDebug", hJob);
	if (!(nMode & LL_DEBUG_ENABLED))
		Log(j, "LlSetDebug mode=%s%s", DebugName(nMode), DefaultsTag(hJob));
	j->debug = nMode;
	if (nMode & LL_DEBUG_ENABLED)
		Log(j, "LlSetDebug mode=%s%s", DebugName(nMode), DefaultsTag(hJob));
	return 0;
}

int LlSetOption(int hJob, int nOption, intptr_t nValue)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	Job *j = GetJobOrDefaults(hJob);
	if (!j)
		return BadJob("LlSetOption", hJob);
	Log(j, "LlSetOption option=%s value=%lld%s", OptionName(nOption).c_str(), (long long)nValue, DefaultsTag(hJob));
	j->options[nOption] = nValue;
	return 0;
}

int LlGetOption(int hJob, int nOption, intptr_t *pnValue)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	Job *j = GetJobOrDefaults(hJob);
	if (!j)
		return BadJob("LlGetOption", hJob);
	intptr_t value = GetOption(j, nOption);
	Log(j, "LlGetOption option=%s -> %lld%s", OptionName(nOption).c_str(), (long long)value, DefaultsTag(hJob));
	if (!pnValue)
		return -18;
	*pnValue = value;
	return 0;
}

int LlSetOptionString(int hJob, int nOption, const llchar *pszValue)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	Job *j = GetJobOrDefaults(hJob);
	if (!j)
		return BadJob("LlSetOptionString", hJob);
	std::string value = U8(pszValue);
	(nOption == LL_OPTIONSTRING_LOGFILEPATH ? Defaults() : *j).optionStrings[nOption] = value;
	Log(j, "LlSetOptionString option=%s value=%s%s", OptionStringName(nOption).c_str(),
		OptionStringForLog(nOption, value).c_str(), DefaultsTag(hJob));
	return 0;
}

int LlGetOptionString(int hJob, int nOption, llchar *buf, int size)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	Job *j = GetJobOrDefaults(hJob);
	if (!j)
		return BadJob("LlGetOptionString", hJob);
	std::string value = GetOptionString(j, nOption);
	Log(j, "LlGetOptionString option=%s -> %s%s", OptionStringName(nOption).c_str(),
		OptionStringForLog(nOption, value).c_str(), DefaultsTag(hJob));
	return CopyOut(value, buf, size);
}

int LlSetNotificationCallback(int hJob, LLCALLBACK cb)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlSetNotificationCallback", hJob);
	Log(j, "LlSetNotificationCallback callback=%s", cb ? "set" : "null");
	j->callback = cb;
	return 0;
}

int LlSetDlgboxMode(int hJob, int nMode)
{
	std::lock_guard<std::recursive_mutex> lock(EngineLock());
	Job *j = GetJobOrDefaults(hJob);
	if (!j)
		return BadJob("LlSetDlgboxMode", hJob);
	Log(j, "LlSetDlgboxMode mode=0x%x%s", (unsigned)nMode, DefaultsTag(hJob));
	j->dlgboxMode = nMode;
	return 0;
}

int LlDefineVariableStart(int hJob) { return DefineStart(hJob, DEF_VARIABLES); }
int LlDefineFieldStart(int hJob) { return DefineStart(hJob, DEF_FIELDS); }
int LlDefineChartFieldStart(int hJob) { return DefineStart(hJob, DEF_CHARTFIELDS); }

int LlDefineVariableExt(int hJob, const llchar *pszName, const llchar *pszContents, int nType)
{
	return Define(hJob, DEF_VARIABLES, pszName, pszContents, 0, false, nType);
}

int LlDefineVariableExtHandle(int hJob, const llchar *pszName, intptr_t hContents, int nType)
{
	return Define(hJob, DEF_VARIABLES, pszName, nullptr, hContents, true, nType);
}

int LlDefineFieldExt(int hJob, const llchar *pszName, const llchar *pszContents, int nType)
{
	return Define(hJob, DEF_FIELDS, pszName, pszContents, 0, false, nType);
}

int LlDefineFieldExtHandle(int hJob, const llchar *pszName, intptr_t hContents, int nType)
{
	return Define(hJob, DEF_FIELDS, pszName, nullptr, hContents, true, nType);
}

int LlDefineChartFieldExt(int hJob, const llchar *pszName, const llchar *pszContents, int nType)
{
	return Define(hJob, DEF_CHARTFIELDS, pszName, pszContents, 0, false, nType);
}

int LlDefineChartFieldExtHandle(int hJob, const llchar *pszName, intptr_t hContents, int nType)
{
	return Define(hJob, DEF_CHARTFIELDS, pszName, nullptr, hContents, true, nType);
}

int LlPrintIsVariableUsed(int hJob, const llchar *pszName) { return IsUsedCall(hJob, "LlPrintIsVariableUsed", pszName); }
int LlPrintIsFieldUsed(int hJob, const llchar *pszName) { return IsUsedCall(hJob, "LlPrintIsFieldUsed", pszName); }
int LlPrintIsChartFieldUsed(int hJob, const llchar *pszName) { return IsUsedCall(hJob, "LlPrintIsChartFieldUsed", pszName); }

int LlSetDictionaryEntry(int hJob, const llchar *pszName, const llchar *pszDisplayName)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlSetDictionaryEntry", hJob);
	Log(j, "LlSetDictionaryEntry name=%s display=%s", Quote(pszName).c_str(), Quote(pszDisplayName).c_str());
	std::string name = U8(pszName), display = U8(pszDisplayName);
	for (auto &entry : j->dictionary)
		if (entry.first == name)
			return entry.second = display, 0;
	j->dictionary.emplace_back(name, display);
	return 0;
}

int LlDbAddTable(int hJob, const llchar *pszTable)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlDbAddTable", hJob);
	Log(j, "LlDbAddTable table=%s", Quote(pszTable).c_str());
	std::string table = U8(pszTable);
	if (table.empty())
	{
		j->tables.clear();
		j->relations.clear();
		j->sortOrders.clear();
		j->masterTable.clear();
	}
	else if (std::find(j->tables.begin(), j->tables.end(), table) == j->tables.end())
		j->tables.push_back(table);
	return 0;
}

int LlDbAddTableRelation(int hJob, const llchar *pszChild, const llchar *pszParent, const llchar *pszRelation)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlDbAddTableRelation", hJob);
	Log(j, "LlDbAddTableRelation child=%s parent=%s relation=%s", Quote(pszChild).c_str(), Quote(pszParent).c_str(), Quote(pszRelation).c_str());
	j->relations.push_back({ U8(pszChild), U8(pszParent), U8(pszRelation) });
	return 0;
}

int LlDbAddTableSortOrder(int hJob, const llchar *pszTable, const llchar *pszId, const llchar *pszDisplayName)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlDbAddTableSortOrder", hJob);
	Log(j, "LlDbAddTableSortOrder table=%s id=%s display=%s", Quote(pszTable).c_str(), Quote(pszId).c_str(), Quote(pszDisplayName).c_str());
	j->sortOrders.push_back({ U8(pszTable), U8(pszId), U8(pszDisplayName) });
	return 0;
}

int LlDbSetMasterTable(int hJob, const llchar *pszTable)
{
	Job *j = GetJob(hJob);
	if (!j)
		return BadJob("LlDbSetMasterTable", hJob);
	Log(j, "LlDbSetMasterTable table=%s", Quote(pszTable).c_str());
	j->masterTable = U8(pszTable);
	return 0;
}

/*
 * Stand-in for the native report engine (not the real engine): printing, the stand-in printer,
 * the export and the preview viewer.
 *
 * LlPrintWithBoxStart loads the project (project.h), parses its expressions and checks the
 * database structure. LlPrint, LlPrintFields, LlPrintFieldsEnd and LlPrintDeclareChartRow collect
 * the lines of the current page; a page is drawn on a GDI+ bitmap (A4 at 100 dpi) when it ends.
 * The first LlPrint creates the output file (-46 when it can't); LlPrintEnd writes it: the preview
 * file (storage.h) for Preview, PreviewControl and the export target "PRV", else the transcript
 * (a text file):
 *   --- page 1 ---                 a header line per page, then its lines:
 *   <text line>                    the text object's lines (lists: once at the top of each page)
 *   a | b                          a table row, its columns separated by " | "
 *   Orders: a | b                  database lists: the table name first, two spaces per sub-table level
 *   chart: a | b                   a chart row (printed after its table)
 *   label: a | b                   a label (card: for a card) with its text lines
 *   object: Name                   a designer object drawn on the page
 *   hidden: Table                  an object that the DrawObject callback hid (Text, Table, Chart, Label)
 * A text line, column or label line whose expression is exactly the name of a user-object variable
 * (or field) prints that user object: DrawUserObject in its area instead of its text.
 * Log lines (beside one "<Function> ..." line per call):
 *   Print page=1 line="a | b"      each transcript line as its page is drawn
 *   Print output="a.txt" created=1 the output file, created when the first page starts
 *   Print page=1 end lines=5       each page drawn
 *   Print left open: ended without output   the designer opened while a print was not ended
 *   Callback InfoMeter total=4 current=2, Callback FailsFilter, Callback ExpressionError text="..."
 *   Callback ChangeDCPropertiesPage printer="Stand-in printer" -> 0   (HostPrinter, ...Create, ...Doc)
 *   Callback PrintJobInfo job=1 state=3                               (printer only)
 *   Viewer page=1 line="..."        the viewer's pages (read back from the preview file)
 *   Viewer button=Close id=6 state=Enabled -> 0 ; Viewer click=Close id=6 -> 0
 */
#include "engine.h"
#include "project.h"
#include "storage.h"

#include <algorithm>
#include <atomic>
#include <cstdio>
#include <cstdlib>
#include <cstring>

namespace {

/* the libgdiplus flat API used here (no header ships with it) */
struct GpRectF { float x, y, width, height; };
extern "C" {
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
int GdipGetImageGraphicsContext(void *image, void **graphics);
int GdipGraphicsClear(void *graphics, uint32_t color);
int GdipDeleteGraphics(void *graphics);
int GdipDisposeImage(void *image);
int GdipGetDC(void *graphics, void **hdc);
int GdipReleaseDC(void *graphics, void *hdc);
int GdipGetGenericFontFamilySansSerif(void **family);
int GdipCreateFont(const void *family, float size, int style, int unit, void **font);
int GdipDeleteFont(void *font);
int GdipCreateSolidFill(uint32_t color, void **brush);
int GdipDeleteBrush(void *brush);
int GdipDrawString(void *graphics, const char16_t *text, int length, const void *font, const GpRectF *rect, const void *format, const void *brush);
}

const int PageWidth = 827, PageHeight = 1169, Margin = 40, LineHeight = 20;
const int PixelFormat32bppARGB = 0x26200a, UnitPixel = 2;

struct Line
{
	std::string text;                                       /* the transcript line */
	std::vector<std::string> cells;                         /* table rows: the columns; labels: the text lines */
	int depth = 0;                                          /* table rows: the sub-table level */
	std::vector<std::string> userObjects;                   /* per cell (text lines: [0]): the user object it prints, or "" */
};

/* What a page holds until it is drawn: its objects in print order. */
struct Object
{
	std::string name;                                       /* Text, Table, Chart, Label (also cards) */
	std::vector<Line> lines;
};

struct Page
{
	int number = 0;
	std::vector<Object> objects;
	std::vector<std::string> transcript;                    /* filled when the page is drawn */
	void *bitmap = nullptr;                                 /* kept for the preview file */
	int rows = 0, labels = 0;
};

const char *const TypeNames[] = { "?", "Label", "List", "Card" };
const char *const ModeNames[] = { "Export", "Preview", "PreviewControl" };

std::string PrintOptionName(int option)
{
	static const char *const names[] = { "Copies", "Copies_Supported", "Dialog_Destination", "Dialog_OnlyPrinterCopies", "LastPage", "StartPage" };
	return option >= LL_PRNOPT_COPIES && option <= LL_PRNOPT_STARTPAGE ? names[option - 1] : std::to_string(option);
}

bool Preview(int mode) { return mode == LL_PRINT_PREVIEW || mode == LL_PRINT_PREVIEWCONTROL; }

std::string Folder(const std::string &file)
{
	size_t slash = file.find_last_of('/');
	return slash == std::string::npos ? "." : file.substr(0, slash);
}

std::string Stem(const std::string &file)
{
	size_t slash = file.find_last_of('/'), start = slash == std::string::npos ? 0 : slash + 1, dot = file.rfind('.');
	return file.substr(start, dot == std::string::npos || dot < start ? std::string::npos : dot - start);
}

std::string Join(const std::string &folder, const std::string &name)
{
	return folder.empty() || folder.back() == '/' ? folder + name : folder + "/" + name;
}

std::string JoinCells(const std::vector<std::string> &cells)
{
	std::string s;
	for (size_t i = 0; i < cells.size(); i++)
		s += (i ? " | " : "") + cells[i];
	return s;
}

/* <temp path or project folder>/<project name>.ll */
std::string PreviewPath(const std::string &file, const std::string &tempPath)
{
	return Join(tempPath.empty() ? Folder(file) : tempPath, Stem(file) + ".ll");
}

} // namespace

struct PrintState
{
	std::map<int, intptr_t> options;                        /* print options set */
	std::string exportTarget;                               /* the Export print option string */
	std::map<std::string, std::string> exportParams;        /* LlXSetParameter: Export.Path, Export.File, ... */
	std::string tempPath;                                   /* LlPreviewSetTempPath, kept between prints */
	bool printing = false;
	int type = LL_PROJECT_LIST, mode = LL_PRINT_EXPORT;
	std::string file;
	Project project;
	std::vector<std::shared_ptr<Expr>> text, columns, chart;
	std::vector<std::vector<std::shared_ptr<Expr>>> tableColumns;   /* per project table */
	std::shared_ptr<Expr> filter;
	std::vector<Page> pages;                                /* the last one is open while pageOpen */
	bool pageOpen = false, pageFull = false, reset = false;
	int firstPage = 1;                                      /* the StartPage option */
	size_t cursor = 0;                                      /* database lists: the current project table */
	std::vector<std::string> chartRows;                     /* declared, printed at the table's end */
};

/* Frees the pages' bitmaps (kept for the preview file until the print ends). */
void FreePages(PrintState &s)
{
	for (Page &p : s.pages)
		if (p.bitmap)
			GdipDisposeImage(p.bitmap), p.bitmap = nullptr;
}

void PrintStateFree(PrintState *state)
{
	if (state)
		FreePages(*state);
	delete state;
}

void EndPrintLeftOpen(Job *j)
{
	if (!j->print || !j->print->printing)
		return;
	Log(j, "Print left open: ended without output");
	FreePages(*j->print);
	j->print->pages.clear();
	j->print->printing = false;
	UnloadProject(j);
}

#define JOB(name) Job *j = GetJob(hJob); if (!j) return BadJob(name, hJob)
#define PRINTING(name) JOB(name); PrintState &s = State(j); if (!s.printing) return Log(j, "%s: not printing", name), -4

namespace {

PrintState &State(Job *j)
{
	if (!j->print)
		j->print = new PrintState;
	return *j->print;
}

std::string Eval(Job *j, const std::shared_ptr<Expr> &e)
{
	Value v;
	std::string error;
	if (EvalExpr(j, *e, v, error))
		return ValueText(v);
	Log(j, "Print error=%s", Quote(error).c_str());
	return "(error: " + error + ")";
}

std::vector<std::string> EvalAll(Job *j, const std::vector<std::shared_ptr<Expr>> &exprs)
{
	std::vector<std::string> values;
	for (const auto &e : exprs)
		values.push_back(Eval(j, e));
	return values;
}

/* Per expression: the user object it prints (its text is exactly the name of a user-object variable, or field), or "" */
std::vector<std::string> UserObjects(Job *j, const std::vector<std::string> &texts, bool fields)
{
	std::vector<std::string> names;
	for (const std::string &text : texts)
	{
		names.push_back("");
		for (int set = DEF_VARIABLES; set <= (fields ? DEF_FIELDS : DEF_VARIABLES); set++)
		{
			const Definition *d = FindDefinition(j, set, text);
			if (d && (d->type == LL_DRAWING_USEROBJ || d->type == LL_DRAWING_USEROBJ_DLG))
				names.back() = d->name;
		}
	}
	return names;
}

void AddLine(PrintState &s, const char *object, const Line &line)
{
	std::vector<Object> &objects = s.pages.back().objects;
	if (objects.empty() || objects.back().name != object || !strcmp(object, "Label"))
		objects.push_back(Object{ object, {} });
	objects.back().lines.push_back(line);
}

/* ---- drawing a page: the places where the print-time callbacks are raised ---- */

struct Canvas
{
	void *graphics = nullptr, *font = nullptr, *brush = nullptr, *family = nullptr;
};

void DrawText(Canvas &c, const std::string &text, float x, float y, float width)
{
	std::u16string u = U16(text);
	GpRectF rect = { x, y, width, (float)LineHeight };
	GdipDrawString(c.graphics, u.c_str(), (int)u.size(), c.font, &rect, nullptr, c.brush);
}

/* The page's HDC for a callback (GdipGetDC; released right after). */
template <class F> void WithDC(Canvas &c, F f)
{
	void *hdc = nullptr;
	GdipGetDC(c.graphics, &hdc);
	f((intptr_t)hdc);
	GdipReleaseDC(c.graphics, hdc);
}

/* A callback with LL_PRINTER: the stand-in printer and a DC, the page's or one made for the call */
int PrinterCallback(Job *j, int msg, const char *name, Canvas *page = nullptr)
{
	Canvas made;
	void *bitmap = nullptr;
	if (!page)
	{
		StartGdiplus();
		GdipCreateBitmapFromScan0(PageWidth, PageHeight, 0, PixelFormat32bppARGB, nullptr, &bitmap);
		GdipGetImageGraphicsContext(bitmap, &made.graphics);
	}
	LL_PRINTER sent = { MallocU16("Stand-in printer"), 0 }, p = sent;
	int answer = 0;
	WithDC(page ? *page : made, [&](intptr_t hdc) { p.hDC = hdc; answer = Callback(j, msg, (intptr_t)&p); });
	FreeIfOurs(sent.pszPrinter, p.pszPrinter);
	if (bitmap)
		GdipDeleteGraphics(made.graphics), GdipDisposeImage(bitmap);
	Log(j, "Callback %s printer=\"Stand-in printer\" -> %d", name, answer);
	return answer;
}

void Transcript(Job *j, Page &page, const std::string &line)
{
	page.transcript.push_back(line);
	Log(j, "Print page=%d line=%s", page.number, Quote(line).c_str());
}

/* A text in its area, or the user object it prints: DrawUserObject with its contents and the project's parameters */
void DrawCell(Job *j, PrintState &s, Canvas &c, const std::string &text, const std::string &userObject, const LLRECT &r)
{
	if (userObject.empty())
		return DrawText(c, text, r.left, r.top, r.right - r.left);
	std::string parameters;
	for (const auto &u : s.project.userObjects)
		if (NamesEqual(j, u.first, userObject))
			parameters = u.second;
	LL_DRAWUSEROBJ sent = { MallocU16(userObject), MallocU16(text), MallocU16(parameters), 0, r }, d = sent;
	WithDC(c, [&](intptr_t hdc) { d.hPaintDC = hdc; Callback(j, LL_CMND_DRAW_USEROBJ, (intptr_t)&d); });
	FreeIfOurs(sent.pszName, d.pszName);
	FreeIfOurs(sent.pszContents, d.pszContents);
	FreeIfOurs(sent.pszParameters, d.pszParameters);
}

/* DrawObject before (its answer: 1 hides the object) or after drawing it */
int ObjectCallback(Job *j, Canvas &c, const Object &o, int preDraw, const LLRECT &r)
{
	static const char *const types[] = { "Text", "Table", "Chart", "Label" };   /* LL_OBJ_TEXT ... */
	LL_OBJECT sent = { MallocU16(o.name), LL_OBJ_TEXT + (int)(std::find(types, types + 4, o.name) - types), preDraw, 0, r }, obj = sent;
	int answer = 0;
	WithDC(c, [&](intptr_t hdc) { obj.hPaintDC = hdc; answer = Callback(j, LL_CMND_OBJECT, (intptr_t)&obj); });
	FreeIfOurs(sent.pszName, obj.pszName);
	return answer;
}

/* A table row, each column in its cell; DrawTableLine and DrawTableField first when the application colours tables */
void DrawRow(Job *j, PrintState &s, Canvas &c, const Line &line, int number, int y)
{
	bool coloring = GetOption(j, LL_OPTION_TABLECOLORING) != LL_COLORING_LL;
	int x = Margin + 20 * line.depth, right = PageWidth - Margin, cell = (right - x) / (int)line.cells.size();
	LL_TABLELINE t = { LL_TABLE_LINE_DATA, number, 0, { x, y, right, y + LineHeight } };
	if (coloring)
		WithDC(c, [&](intptr_t hdc) { t.hPaintDC = hdc; Callback(j, LL_CMND_TABLELINE, (intptr_t)&t); });
	for (size_t i = 0; i < line.cells.size(); i++)
	{
		LLRECT r = { x + (int)i * cell, y, x + (int)(i + 1) * cell, y + LineHeight };
		if (coloring)
		{
			LL_TABLEFIELD sent = { LL_TABLE_LINE_DATA, number, (int)i, MallocU16(line.cells[i]), 0, r }, f = sent;
			WithDC(c, [&](intptr_t hdc) { f.hPaintDC = hdc; Callback(j, LL_CMND_TABLEFIELD, (intptr_t)&f); });
			FreeIfOurs(sent.pszContents, f.pszContents);
		}
		DrawCell(j, s, c, line.cells[i], line.userObjects[i], r);
	}
}

/* One object of the page, from y down (a label in its cell, DrawProject before and after it);
   DrawObject before and after it, and a hidden object is not drawn and takes no room */
void DrawObject(Job *j, PrintState &s, Canvas &c, Page &page, const Object &o, int &y, int &label)
{
	int width = PageWidth - 2 * Margin;
	LLRECT r = { Margin, y, Margin + width, y + LineHeight * (int)o.lines.size() };
	bool isLabel = o.name == "Label";
	LL_PROJECT p = { 1, 0, r };
	if (isLabel)
	{
		int per = std::max(1, s.project.labelsPerPage), height = (PageHeight - 2 * Margin) / per, top = Margin + height * label++;
		p.rcPaint = r = { Margin, top, Margin + width, top + height };
		WithDC(c, [&](intptr_t hdc) { p.hPaintDC = hdc; Callback(j, LL_CMND_PROJECT, (intptr_t)&p); });
	}
	if (ObjectCallback(j, c, o, 1, r) == 1)
		Transcript(j, page, "hidden: " + o.name);
	else
	{
		int row = 0;
		for (const Line &line : o.lines)
		{
			if (isLabel)
				for (size_t i = 0; i < line.cells.size(); i++)
					DrawCell(j, s, c, line.cells[i], line.userObjects[i], { r.left, r.top + (int)i * LineHeight, r.right, r.top + (int)(i + 1) * LineHeight });
			else if (o.name == "Table" && !line.cells.empty())
				DrawRow(j, s, c, line, row++, y);
			else
				DrawCell(j, s, c, line.text, line.userObjects.empty() ? "" : line.userObjects[0], { Margin, y, Margin + width, y + LineHeight });
			Transcript(j, page, line.text);
			y += isLabel ? 0 : LineHeight;
		}
		ObjectCallback(j, c, o, 0, r);
	}
	if (isLabel)
	{
		p.bPreDraw = 0;
		WithDC(c, [&](intptr_t hdc) { p.hPaintDC = hdc; Callback(j, LL_CMND_PROJECT, (intptr_t)&p); });
	}
}

/* The stand-in printer is the destination: Export to "PRN" (the default target) */
bool Printer(const PrintState &s) { return !Preview(s.mode) && (s.exportTarget.empty() || s.exportTarget == "PRN"); }

/* Draws the open page on its bitmap and closes it. */
void EndPage(Job *j, PrintState &s)
{
	if (!s.pageOpen)
		return;
	s.pageOpen = false;
	Page &page = s.pages.back();
	StartGdiplus();
	Canvas c;
	GdipCreateBitmapFromScan0(PageWidth, PageHeight, 0, PixelFormat32bppARGB, nullptr, &page.bitmap);
	GdipGetImageGraphicsContext(page.bitmap, &c.graphics);
	GdipGraphicsClear(c.graphics, 0xffffffff);
	GdipGetGenericFontFamilySansSerif(&c.family);
	GdipCreateFont(c.family, 13, 0, UnitPixel, &c.font);
	GdipCreateSolidFill(0xff000000, &c.brush);
	if (Printer(s))
		PrinterCallback(j, LL_CMND_CHANGE_DCPROPERTIES_PAGE, "ChangeDCPropertiesPage", &c);
	LL_PAGE p = { 1, page.number, 0, { 0, 0, PageWidth, PageHeight } };
	WithDC(c, [&](intptr_t hdc) { p.hPaintDC = hdc; Callback(j, LL_CMND_PAGE, (intptr_t)&p); });
	int y = Margin, label = 0;
	for (const Object &o : page.objects)
		DrawObject(j, s, c, page, o, y, label);
	/* the designer objects, each in its box at the bottom of the page */
	int bottom = PageHeight - Margin;
	for (const std::string &name : s.project.designerObjects)
	{
		LLRECT rect = { Margin, bottom - 100, Margin + 200, bottom };
		WithDC(c, [&](intptr_t hdc) { IllxDrawObject(j, name, hdc, rect); });
		Transcript(j, page, "object: " + name);
		bottom -= 110;
	}
	p.bPreDraw = 0;
	WithDC(c, [&](intptr_t hdc) { p.hPaintDC = hdc; Callback(j, LL_CMND_PAGE, (intptr_t)&p); });
	GdipDeleteBrush(c.brush);
	GdipDeleteFont(c.font);
	GdipDeleteGraphics(c.graphics);
	if (!Preview(s.mode) && s.exportTarget != "PRV")
		GdipDisposeImage(page.bitmap), page.bitmap = nullptr;
	Log(j, "Print page=%d end lines=%d", page.number, (int)page.transcript.size());
}

void BeginPage(Job *j, PrintState &s)
{
	EndPage(j, s);
	/* the document starts: the stand-in printer's DC is made */
	if (s.pages.empty() && Printer(s))
	{
		if (GetOption(j, LL_OPTION_USEHOSTPRINTER))
			PrinterCallback(j, LL_CMND_HOSTPRINTER, "HostPrinter");
		PrinterCallback(j, LL_CMND_CHANGE_DCPROPERTIES_CREATE, "ChangeDCPropertiesCreate");
		PrinterCallback(j, LL_CMND_CHANGE_DCPROPERTIES_DOC, "ChangeDCPropertiesDoc");
	}
	Page page;
	page.number = s.firstPage + (int)s.pages.size();
	s.pages.push_back(page);
	s.pageOpen = true;
	s.pageFull = s.reset = false;
	if (s.type == LL_PROJECT_LIST)
	{
		Object text{ "Text", {} };
		std::vector<std::string> values = EvalAll(j, s.text), userObjects = UserObjects(j, s.project.textLines, false);
		for (size_t i = 0; i < values.size(); i++)
			text.lines.push_back(Line{ values[i], {}, 0, { userObjects[i] } });
		s.pages.back().objects.push_back(text);
	}
}

bool Database(const PrintState &s) { return !s.project.tables.empty(); }
int Depth(const PrintState &s, size_t i) { return s.project.tables[i].depth; }

bool IsTable(Job *j, const std::string &name)
{
	for (const std::string &t : j->tables)
		if (NamesEqual(j, t, name))
			return true;
	return false;
}

/* A table, relation or sort order that the project names and the application did not add. */
std::string MissingStructure(Job *j, const Project &p)
{
	for (const ProjectTable &t : p.tables)
	{
		if (!IsTable(j, t.name))
			return "table " + t.name;
		if (!t.relation.empty() && std::none_of(j->relations.begin(), j->relations.end(),
			[&](const DbRelation &r) { return r.name == t.relation && NamesEqual(j, r.child, t.name); }))
			return "relation " + t.relation;
		if (!t.sortOrder.empty() && std::none_of(j->sortOrders.begin(), j->sortOrders.end(),
			[&](const DbSortOrder &o) { return o.id == t.sortOrder && NamesEqual(j, o.table, t.name); }))
			return "sort order " + t.sortOrder;
	}
	return std::string();
}

int Start(Job *j, int nType, const std::string &file, int mode)
{
	PrintState &s = State(j);
	FreePages(s);
	std::string tempPath = s.tempPath;
	s = PrintState();
	s.tempPath = tempPath;
	UnloadProject(j);
	if (!GetOptionString(j, LL_OPTIONSTRING_LICENSINGINFO).empty())
		return -105;
	int rc = ProjectLoad(file, s.project);
	if (rc)
		return rc;
	if (s.project.type != (nType & LL_PROJECT_MASK))
		return -3;
	/* parse every expression of the project, the InfoMeter growing with each */
	const Project &p = s.project;
	struct Source { const std::vector<std::string> *texts; std::vector<std::shared_ptr<Expr>> *out; int scope; };
	s.tableColumns.resize(p.tables.size());
	std::vector<std::string> filter;
	if (!p.filter.empty())
		filter.push_back(p.filter);
	std::vector<std::shared_ptr<Expr>> filterExpr;
	std::vector<Source> sources = { { &p.textLines, &s.text, EXPR_VARIABLES }, { &p.columns, &s.columns, EXPR_VARIABLES | EXPR_FIELDS },
		{ &filter, &filterExpr, EXPR_VARIABLES | EXPR_FIELDS }, { &p.chartColumns, &s.chart, EXPR_VARIABLES | EXPR_CHARTFIELDS } };
	for (size_t i = 0; i < p.tables.size(); i++)
		sources.push_back({ &p.tables[i].columns, &s.tableColumns[i], EXPR_VARIABLES | EXPR_FIELDS });
	int total = 1, current = 1;
	for (const Source &src : sources)
		total += (int)src.texts->size();
	LL_METERINFO meter = { 1, total, current };
	Log(j, "Callback InfoMeter total=%d current=%d", total, current);
	Callback(j, LL_CMND_INFOMETER, (intptr_t)&meter);
	std::vector<std::string> names;
	for (const Source &src : sources)
		for (const std::string &text : *src.texts)
		{
			std::string error;
			std::shared_ptr<Expr> e = ParseExpr(j, text, src.scope | EXPR_ANYNAME, error);
			if (!e)
			{
				j->exprError = error + " in " + Quote(text);
				std::u16string message = U16(j->exprError);
				Log(j, "Callback ExpressionError text=%s", Quote(j->exprError).c_str());
				Callback(j, LL_CMND_EXPRESSIONERROR, (intptr_t)message.c_str());
				return -23;
			}
			ExprNames(*e, names);
			src.out->push_back(e);
			meter = { 1, total, ++current };
			Log(j, "Callback InfoMeter total=%d current=%d", total, current);
			Callback(j, LL_CMND_INFOMETER, (intptr_t)&meter);
		}
	if (!filterExpr.empty())
		s.filter = filterExpr[0];
	std::string missing = MissingStructure(j, p);
	if (!missing.empty())
		return Log(j, "Print unknown %s", missing.c_str()), -55;
	for (const auto &u : p.userObjects)
		names.push_back(u.first);
	SetUsedNames(j, names);
	s.printing = true;
	s.type = nType & LL_PROJECT_MASK;
	s.mode = mode;
	s.file = file;
	return 0;
}

/* Where the output goes (after the export parameters were given). */
std::string OutputPath(PrintState &s, bool &preview)
{
	std::string target = s.exportTarget.empty() ? "PRN" : s.exportTarget;
	preview = Preview(s.mode) || target == "PRV";
	if (Preview(s.mode))
		return PreviewPath(s.file, s.tempPath);
	std::string ext = target == "PRV" ? "ll" : target;
	std::transform(ext.begin(), ext.end(), ext.begin(), ::tolower);
	std::string folder = s.exportParams.count("Export.Path") ? s.exportParams["Export.Path"] : target == "PRV" && !s.tempPath.empty() ? s.tempPath : Folder(s.file);
	return Join(folder, s.exportParams.count("Export.File") ? s.exportParams["Export.File"] : Stem(s.file) + "." + ext);
}

/* The first page starts: the output file is created (its text is written at the end). */
bool CreateOutput(Job *j, PrintState &s)
{
	bool preview;
	std::string path = OutputPath(s, preview);
	FILE *f = fopen(path.c_str(), "w");
	Log(j, "Print output=%s created=%d", Quote(path).c_str(), f != nullptr);
	return f && fclose(f) == 0;
}

} // namespace

int LlPrintWithBoxStart(int hJob, int nType, const llchar *pszFile, int nPrintMode, int nBoxType, intptr_t hWnd, const llchar *pszTitle)
{
	JOB("LlPrintWithBoxStart");
	int rc = Start(j, nType, U8(pszFile), nPrintMode);
	Log(j, "LlPrintWithBoxStart type=%s file=%s mode=%s box=%d title=%s -> %d", TypeNames[nType & 3], Quote(pszFile).c_str(),
		ModeNames[nPrintMode >= 0 && nPrintMode <= 2 ? nPrintMode : 0], nBoxType, Quote(pszTitle).c_str(), rc);
	return rc;
}

int LlPrint(int hJob)
{
	PRINTING("LlPrint");
	if (s.pages.empty() && !CreateOutput(j, s))
		return Log(j, "LlPrint -> -46"), -46;
	if (s.type == LL_PROJECT_LIST)
	{
		bool start = !s.pageOpen || s.pageFull || s.reset;
		if (start)
			BeginPage(j, s);
		Log(j, "LlPrint -> 0%s", start ? " (new page)" : "");
		return 0;
	}
	/* labels and cards: one label with the current variables; a full page starts the next one */
	int per = s.type == LL_PROJECT_CARD ? 1 : std::max(1, s.project.labelsPerPage);
	if (s.pageOpen && s.pages.back().labels >= per)
	{
		BeginPage(j, s);
		Log(j, "LlPrint -> -998 (new page)");
		return -998;
	}
	if (!s.pageOpen)
		BeginPage(j, s);
	std::vector<std::string> lines = EvalAll(j, s.text);
	AddLine(s, "Label", Line{ (s.type == LL_PROJECT_CARD ? "card: " : "label: ") + JoinCells(lines), lines, 0, UserObjects(j, s.project.textLines, false) });
	s.pages.back().labels++;
	Log(j, "LlPrint -> 0");
	return 0;
}

int LlPrintFields(int hJob)
{
	PRINTING("LlPrintFields");
	if (s.type != LL_PROJECT_LIST)
		return Log(j, "LlPrintFields -> -32"), -32;
	if (!s.pageOpen || s.reset)
		BeginPage(j, s);
	if (s.filter)
	{
		Value v;
		std::string error;
		if (EvalExpr(j, *s.filter, v, error) && v.kind == Value::Bool && !v.boolean)
		{
			Log(j, "LlPrintFields -> 0 (fails the filter)");
			Callback(j, LL_NTFY_FAILSFILTER, 0);
			return 0;
		}
	}
	Page &page = s.pages.back();
	if (page.rows >= s.project.rowsPerPage)
	{
		s.pageFull = true;
		Log(j, "LlPrintFields -> -998 (page full)");
		return -998;
	}
	bool db = Database(s);
	Line row;
	row.cells = EvalAll(j, db ? s.tableColumns[s.cursor] : s.columns);
	row.userObjects = UserObjects(j, db ? s.project.tables[s.cursor].columns : s.project.columns, true);
	row.depth = db ? Depth(s, s.cursor) : 0;
	row.text = db ? std::string(2 * row.depth, ' ') + s.project.tables[s.cursor].name + ": " + JoinCells(row.cells) : JoinCells(row.cells);
	AddLine(s, "Table", row);
	page.rows++;
	/* a row of a table with sub-tables: their rows come next */
	if (db && s.cursor + 1 < s.project.tables.size() && Depth(s, s.cursor + 1) == row.depth + 1)
	{
		s.cursor++;
		Log(j, "LlPrintFields -> -996 (table %s)", s.project.tables[s.cursor].name.c_str());
		return -996;
	}
	Log(j, "LlPrintFields -> 0");
	return 0;
}

int LlPrintFieldsEnd(int hJob)
{
	PRINTING("LlPrintFieldsEnd");
	if (!s.chartRows.empty())
	{
		if (!s.pageOpen)
			BeginPage(j, s);
		for (const std::string &row : s.chartRows)
			AddLine(s, "Chart", Line{ "chart: " + row, {}, 0 });
		s.chartRows.clear();
	}
	if (!Database(s))
		return Log(j, "LlPrintFieldsEnd -> 0"), 0;
	/* the next table at this level under the same parent (or the next root table), else the parent */
	int depth = Depth(s, s.cursor);
	size_t next = s.cursor + 1;
	while (next < s.project.tables.size() && Depth(s, next) > depth)
		next++;
	if (next < s.project.tables.size() && Depth(s, next) == depth)
	{
		s.cursor = next;
		Log(j, "LlPrintFieldsEnd -> -996 (table %s)", s.project.tables[next].name.c_str());
		return -996;
	}
	while (depth > 0 && Depth(s, s.cursor) >= depth)
		s.cursor--;
	Log(j, "LlPrintFieldsEnd -> 0 (table %s)", s.project.tables[s.cursor].name.c_str());
	return 0;
}

int LlPrintResetProjectState(int hJob)
{
	PRINTING("LlPrintResetProjectState");
	Log(j, "LlPrintResetProjectState");
	s.reset = true;
	s.cursor = 0;
	return 0;
}

int LlPrintEnd(int hJob, int nPages)
{
	PRINTING("LlPrintEnd");
	EndPage(j, s);
	s.printing = false;
	UnloadProject(j);
	bool preview;
	std::string path = OutputPath(s, preview);
	intptr_t last = s.options.count(LL_PRNOPT_LASTPAGE) ? s.options[LL_PRNOPT_LASTPAGE] : INT32_MAX;
	bool ok;
	int count = 0;
	if (preview)
	{
		std::vector<StgPage> pages;
		for (const Page &p : s.pages)
		{
			std::string text;
			for (const std::string &line : p.transcript)
				text += line + "\n";
			if (p.number <= last)
				pages.push_back(StgPage{ p.bitmap, text });
		}
		count = (int)pages.size();
		ok = StgWritePreview(path, pages);
	}
	else
	{
		FILE *f = fopen(path.c_str(), "w");
		for (const Page &p : s.pages)
			if (f && p.number <= last)
			{
				count++;
				fprintf(f, "--- page %d ---\n", p.number);
				for (const std::string &line : p.transcript)
					fprintf(f, "%s\n", line.c_str());
			}
		ok = f && fclose(f) == 0;
	}
	FreePages(s);
	Log(j, "LlPrintEnd pages=%d output=%s written=%d -> %d", count, Quote(path).c_str(), (int)ok, ok ? 0 : -13);
	/* the printer's job: its states, unless the application does not supervise print jobs */
	static std::atomic<int> jobs(0);
	if (Printer(s) && !GetOption(j, LL_OPTION_NOPRINTJOBSUPERVISION))
		for (int id = ++jobs, state = LL_PRINTJOB_SPOOLING; state <= LL_PRINTJOB_DONE; state++)
		{
			LL_PRINTJOBINFO info = { id, state };
			Log(j, "Callback PrintJobInfo job=%d state=%d", id, state);
			Callback(j, LL_CMND_PRINTJOBINFO, (intptr_t)&info);
		}
	return ok ? 0 : -13;
}

int LlPrintSetOption(int hJob, int nOption, intptr_t nValue)
{
	JOB("LlPrintSetOption");
	Log(j, "LlPrintSetOption option=%s value=%lld", PrintOptionName(nOption).c_str(), (long long)nValue);
	if (nOption == LL_PRNOPT_STARTPAGE)
		State(j).firstPage = (int)nValue;
	else
		State(j).options[nOption] = nValue;
	return 0;
}

int LlPrintGetOption(int hJob, int nOption, intptr_t *pnValue)
{
	JOB("LlPrintGetOption");
	PrintState &s = State(j);
	auto it = s.options.find(nOption);
	intptr_t value = it != s.options.end() ? it->second
		: nOption == LL_PRNOPT_STARTPAGE ? s.firstPage + std::max(0, (int)s.pages.size() - 1)
		: nOption == LL_PRNOPT_LASTPAGE ? INT32_MAX
		: nOption == LL_PRNOPT_DIALOG_DESTINATION ? (Preview(s.mode) ? 2 : 1)
		: nOption == LL_PRNOPT_COPIES || nOption == LL_PRNOPT_COPIES_SUPPORTED ? 1 : 0;
	Log(j, "LlPrintGetOption option=%s -> %lld", PrintOptionName(nOption).c_str(), (long long)value);
	if (!pnValue)
		return -18;
	*pnValue = value;
	return 0;
}

int LlPrintSetOptionString(int hJob, int nOption, const llchar *pszValue)
{
	JOB("LlPrintSetOptionString");
	Log(j, "LlPrintSetOptionString option=%s value=%s", nOption == LL_PRNOPTSTR_EXPORT ? "Export" : std::to_string(nOption).c_str(), Quote(pszValue).c_str());
	if (nOption == LL_PRNOPTSTR_EXPORT)
		State(j).exportTarget = U8(pszValue);
	return 0;
}

int LlPrintOptionsDialog(int hJob, intptr_t hWnd, const llchar *pszTitle)
{
	PRINTING("LlPrintOptionsDialog");
	intptr_t copies = s.options.count(LL_PRNOPT_COPIES) ? s.options[LL_PRNOPT_COPIES] : 1;
	Log(j, "LlPrintOptionsDialog title=%s destination=%s target=%s copies=%lld -> OK", Quote(pszTitle).c_str(),
		ModeNames[s.mode], Quote(s.exportTarget.empty() ? "PRN" : s.exportTarget).c_str(), (long long)copies);
	return 0;
}

int LlPrintGetPrinterInfo(int hJob, llchar *printer, int printerSize, llchar *port, int portSize)
{
	JOB("LlPrintGetPrinterInfo");
	Log(j, "LlPrintGetPrinterInfo -> printer=\"Stand-in printer\" port=\"PRN\"");
	CopyOut("Stand-in printer", printer, printerSize);
	CopyOut("PRN", port, portSize);
	return 0;
}

int LlPrintSetBoxText(int hJob, const llchar *pszText, int nPercent)
{
	JOB("LlPrintSetBoxText");
	Log(j, "LlPrintSetBoxText text=%s percent=%d", Quote(pszText).c_str(), nPercent);
	return 0;
}

int LlXSetParameter(int hJob, int nExtensionType, const llchar *pszExtensionName, const llchar *pszKey, const llchar *pszValue)
{
	JOB("LlXSetParameter");
	Log(j, "LlXSetParameter type=%d extension=%s key=%s value=%s", nExtensionType, Quote(pszExtensionName).c_str(), Quote(pszKey).c_str(), Quote(pszValue).c_str());
	if (nExtensionType == LL_LLX_EXTENSIONTYPE_EXPORT && pszKey)
		State(j).exportParams[U8(pszKey)] = U8(pszValue);
	return 0;
}

namespace {

int DbString(int hJob, const char *function, int what, llchar *buf, int size)
{
	PRINTING(function);
	std::string value;
	if (Database(s))
	{
		const ProjectTable &t = s.project.tables[s.cursor];
		value = what == 0 ? t.name : what == 1 ? t.relation : t.sortOrder;
	}
	Log(j, "%s -> %s", function, Quote(value).c_str());
	return CopyOut(value, buf, size);
}

} // namespace

int LlPrintDbGetRootTableCount(int hJob)
{
	PRINTING("LlPrintDbGetRootTableCount");
	int count = (int)std::count_if(s.project.tables.begin(), s.project.tables.end(), [](const ProjectTable &t) { return t.depth == 0; });
	Log(j, "LlPrintDbGetRootTableCount -> %d", count);
	return count;
}

int LlPrintDbGetCurrentTable(int hJob, llchar *buf, int size) { return DbString(hJob, "LlPrintDbGetCurrentTable", 0, buf, size); }
int LlPrintDbGetCurrentTableRelation(int hJob, llchar *buf, int size) { return DbString(hJob, "LlPrintDbGetCurrentTableRelation", 1, buf, size); }
int LlPrintDbGetCurrentTableSortOrder(int hJob, llchar *buf, int size) { return DbString(hJob, "LlPrintDbGetCurrentTableSortOrder", 2, buf, size); }

int LlPrintDeclareChartRow(int hJob, int nFlags)
{
	PRINTING("LlPrintDeclareChartRow");
	if (!s.chart.empty())
		s.chartRows.push_back(JoinCells(EvalAll(j, s.chart)));
	Log(j, "LlPrintDeclareChartRow flags=%d rows=%d", nFlags, (int)s.chartRows.size());
	return 0;
}

int LlPreviewSetTempPath(int hJob, const llchar *pszPath)
{
	JOB("LlPreviewSetTempPath");
	Log(j, "LlPreviewSetTempPath path=%s", Quote(pszPath).c_str());
	State(j).tempPath = U8(pszPath);
	return 0;
}

int LlPreviewDisplay(int hJob, const llchar *pszFile, const llchar *pszTempPath, intptr_t hWnd)
{
	JOB("LlPreviewDisplay");
	std::string path = PreviewPath(U8(pszFile), U8(pszTempPath));
	int stg = LlStgsysStorageOpen(U16(path).c_str(), 1), count = stg > 0 ? LlStgsysGetPageCount(stg) : 0;
	Log(j, "LlPreviewDisplay file=%s temp=%s preview=%s pages=%d", Quote(pszFile).c_str(), Quote(pszTempPath).c_str(), Quote(path).c_str(), count);
	if (stg <= 0)
		return -17;
	for (int i = 0; i < count; i++)
	{
		std::u16string text(LlStgsysGetPageText(stg, i, nullptr, 0) + 1, u'\0');
		LlStgsysGetPageText(stg, i, &text[0], (int)text.size());
		std::string lines = U8(text.c_str());
		for (size_t at = 0, end; (end = lines.find('\n', at)) != std::string::npos; at = end + 1)
			Log(j, "Viewer page=%d line=%s", i + 1, Quote(lines.substr(at, end - at)).c_str());
	}
	LlStgsysStorageClose(stg);
	/* the viewer's buttons: the application may change each one's state; then the person closes it */
	static const char *const buttons[] = { "First", "Previous", "Next", "Last", "Print", "Close" };
	static const char *const states[] = { "Unchanged", "Enabled", "Disabled", "Hidden" };
	for (int id = 1; id <= 6; id++)
	{
		int answer = Callback(j, LL_CMND_VIEWERBTNSTATE, ((intptr_t)id << 16) | LL_VIEWERBUTTON_ENABLED);
		Log(j, "Viewer button=%s id=%d state=Enabled -> %s", buttons[id - 1], id, states[answer >= 0 && answer <= 3 ? answer : 0]);
	}
	Log(j, "Viewer click=Close id=6 -> %d", Callback(j, LL_CMND_VIEWERBTNCLICKED, 6));
	return 0;
}

int LlPreviewDeleteFiles(int hJob, const llchar *pszFile, const llchar *pszTempPath)
{
	JOB("LlPreviewDeleteFiles");
	std::string path = PreviewPath(U8(pszFile), U8(pszTempPath));
	bool deleted = remove(path.c_str()) == 0;
	Log(j, "LlPreviewDeleteFiles file=%s temp=%s preview=%s -> %s", Quote(pszFile).c_str(), Quote(pszTempPath).c_str(), Quote(path).c_str(), deleted ? "deleted" : "none");
	return 0;
}

/*
 * Stand-in for the real report engine (not the real engine): its project file, shared by the
 * designer (which writes it) and the print engine (which reads it).
 *
 * A project file is plain UTF-8 text, one key=value a line; blank lines and lines starting with #
 * are skipped:
 *   type=List                 List, Label or Card
 *   rows=3                    lists: table rows a page
 *   labels=2                  labels: labels a page (cards hold one)
 *   text=<expression>         a line of the page's text object (of each label or card)
 *   column=<expression>       a table column: of the plain table before any table= line, else of
 *                             the table named last
 *   table=<name>[@<relation>] a root table of a database list, joined to the master table by the
 *                             relation when one is given
 *   table=><name>@<relation>  a sub-table of the table one level up, by the relation; each further
 *                             '>' goes one level deeper
 *   sort=<id>                 the sort order of the table named last
 *   filter=<expression>       the row filter
 *   chart=<expression>        a chart column
 *   userobject=<name>:<parameters>   the parameters of a user object
 *   object=<name>             a designer object placed
 */
#ifndef LL12PROJECT_H
#define LL12PROJECT_H

#include <string>
#include <utility>
#include <vector>

struct ProjectTable
{
	int depth = 0;                        /* 0 for a root table */
	std::string name;
	std::string relation;                 /* to the parent table, or to the master for a root */
	std::string sortOrder;
	std::vector<std::string> columns;
};

struct Project
{
	int type = 2;                         /* LL_PROJECT_LIST, LABEL or CARD */
	int rowsPerPage = 10;
	int labelsPerPage = 1;
	std::vector<std::string> textLines;
	std::vector<std::string> columns;
	std::vector<ProjectTable> tables;     /* the table tree in pre-order */
	std::string filter;
	std::vector<std::string> chartColumns;
	std::vector<std::pair<std::string, std::string>> userObjects;
	std::vector<std::string> designerObjects;
};

/* Reads a project: 0, or -22 when the file is missing, -24 when it cannot be read as a project. */
int ProjectLoad(const std::string &path, Project &project);
/* Writes a project: 0, or -24 when the file cannot be written. */
int ProjectSave(const std::string &path, const Project &project);

#endif

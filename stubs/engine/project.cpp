/*
 * Stand-in for the native report engine (not the real engine): reading and writing its project
 * file (the format is described in project.h).
 */
#include "project.h"

#include <cerrno>
#include <cstdlib>
#include <fstream>

int ProjectLoad(const std::string &path, Project &project)
{
	std::ifstream in(path, std::ios::binary);
	if (!in)
		return errno == ENOENT ? -22 : -24;
	project = Project();
	std::string line;
	while (std::getline(in, line))
	{
		if (!line.empty() && line.back() == '\r')
			line.pop_back();
		if (line.empty() || line[0] == '#')
			continue;
		size_t eq = line.find('=');
		if (eq == std::string::npos)
			return -24;
		std::string key = line.substr(0, eq), value = line.substr(eq + 1);
		ProjectTable *table = project.tables.empty() ? nullptr : &project.tables.back();
		if (key == "type")
		{
			project.type = value == "List" ? 2 : value == "Label" ? 1 : value == "Card" ? 3 : 0;
			if (!project.type)
				return -24;
		}
		else if (key == "rows" || key == "labels")
		{
			char *end;
			long n = strtol(value.c_str(), &end, 10);
			if (value.empty() || *end || n < 1)
				return -24;
			(key == "rows" ? project.rowsPerPage : project.labelsPerPage) = (int)n;
		}
		else if (key == "text")
			project.textLines.push_back(value);
		else if (key == "column")
			(table ? table->columns : project.columns).push_back(value);
		else if (key == "table")
		{
			ProjectTable t;
			while (t.depth < (int)value.size() && value[t.depth] == '>')
				t.depth++;
			size_t at = value.find('@', t.depth);
			t.name = value.substr(t.depth, at == std::string::npos ? std::string::npos : at - t.depth);
			if (at != std::string::npos)
				t.relation = value.substr(at + 1);
			/* a sub-table needs its relation and a parent one level up */
			if (t.name.empty() || (t.depth > 0 && (t.relation.empty() || !table || t.depth > table->depth + 1)))
				return -24;
			project.tables.push_back(t);
		}
		else if (key == "sort" && table)
			table->sortOrder = value;
		else if (key == "filter")
			project.filter = value;
		else if (key == "chart")
			project.chartColumns.push_back(value);
		else if (key == "userobject" && value.find(':') != std::string::npos)
			project.userObjects.emplace_back(value.substr(0, value.find(':')), value.substr(value.find(':') + 1));
		else if (key == "object")
			project.designerObjects.push_back(value);
		else
			return -24;
	}
	if (project.type == 3)
		project.labelsPerPage = 1;
	return in.bad() ? -24 : 0;
}

int ProjectSave(const std::string &path, const Project &project)
{
	std::ofstream out(path, std::ios::binary | std::ios::trunc);
	/* a value is one line: line breaks in it become spaces */
	auto put = [&out](const char *key, std::string value) {
		for (char &c : value)
			if (c == '\n' || c == '\r')
				c = ' ';
		out << key << '=' << value << '\n';
	};
	put("type", project.type == 1 ? "Label" : project.type == 3 ? "Card" : "List");
	if (project.type == 2)
		put("rows", std::to_string(project.rowsPerPage));
	else if (project.type == 1)
		put("labels", std::to_string(project.labelsPerPage));
	for (const std::string &s : project.textLines)
		put("text", s);
	for (const std::string &s : project.columns)
		put("column", s);
	for (const ProjectTable &t : project.tables)
	{
		put("table", std::string(t.depth, '>') + t.name + (t.relation.empty() ? "" : "@" + t.relation));
		if (!t.sortOrder.empty())
			put("sort", t.sortOrder);
		for (const std::string &s : t.columns)
			put("column", s);
	}
	if (!project.filter.empty())
		put("filter", project.filter);
	for (const std::string &s : project.chartColumns)
		put("chart", s);
	for (const auto &u : project.userObjects)
		put("userobject", u.first + ":" + u.second);
	for (const std::string &s : project.designerObjects)
		put("object", s);
	out.close();
	return out ? 0 : -24;
}

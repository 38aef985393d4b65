/*
 * Stand-in for the real engine's preview storage (not the real engine): writes and reads the preview
 * file described in storage.h. Page images go through libgdiplus (PNG via a temp file).
 */
#include "engine.h"
#include "storage.h"

#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <map>
#include <unistd.h>

namespace {

// The libgdiplus flat API used here (no header ships with it)
struct GdipClsid { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; };
struct GdipStartupInput { uint32_t version; void *debugEvent; int suppressThread, suppressCodecs; };
extern "C" {
int GdiplusStartup(uintptr_t *token, const GdipStartupInput *input, void *output);
int GdipSaveImageToFile(void *image, const char16_t *file, const GdipClsid *encoder, const void *params);
int GdipCreateBitmapFromFile(const char16_t *file, void **bitmap);
int GdipDisposeImage(void *image);
}
const GdipClsid PngEncoder = { 0x557cf406, 0x1a04, 0x11d3, { 0x9a, 0x73, 0x00, 0x00, 0xf8, 0x1e, 0xf3, 0x2e } };

const std::string Magic = "LL12PREVIEW\n";

struct Storage
{
	std::vector<std::string> png;
	std::vector<std::string> text;
	void *bitmap = nullptr;		// the page image last handed out
};
std::map<int, Storage> g_storages;
int g_nextStorage = 1;

bool ReadFile(const std::string &path, std::string &data)
{
	FILE *f = fopen(path.c_str(), "rb");
	if (!f)
		return false;
	char buf[65536];
	size_t n;
	while ((n = fread(buf, 1, sizeof buf, f)) > 0)
		data.append(buf, n);
	bool ok = !ferror(f);
	fclose(f);
	return ok;
}

bool WriteFile(const std::string &path, const std::string &data)
{
	FILE *f = fopen(path.c_str(), "wb");
	if (!f)
		return false;
	bool ok = fwrite(data.data(), 1, data.size(), f) == data.size();
	return fclose(f) == 0 && ok;
}

// The name of a new empty temp file, or "" when none can be made
std::string TempFile()
{
	const char *dir = getenv("TMPDIR");
	std::string name = std::string(dir && *dir ? dir : "/tmp") + "/ll12stgXXXXXX";
	int fd = mkstemp(&name[0]);
	if (fd < 0)
		return std::string();
	close(fd);
	return name;
}

void PutInt(std::string &out, size_t v)
{
	for (int i = 0; i < 4; i++)
		out += char(v >> (8 * i));
}

bool GetInt(const std::string &in, size_t &pos, uint32_t &n)
{
	if (in.size() - pos < 4)
		return false;
	n = 0;
	for (int i = 0; i < 4; i++)
		n |= uint32_t((unsigned char)in[pos + i]) << (8 * i);
	pos += 4;
	return true;
}

bool GetBytes(const std::string &in, size_t &pos, std::string &out)
{
	uint32_t n;
	if (!GetInt(in, pos, n) || in.size() - pos < n)
		return false;
	out.assign(in, pos, n);
	pos += n;
	return true;
}

// The open storage, or null; frees the page image it handed out last
Storage *Find(int hStg)
{
	auto it = g_storages.find(hStg);
	if (it == g_storages.end())
		return nullptr;
	if (it->second.bitmap)
		GdipDisposeImage(it->second.bitmap);
	it->second.bitmap = nullptr;
	return &it->second;
}

} // namespace

void StartGdiplus()
{
	static bool started = false;
	if (started)
		return;
	uintptr_t token;
	GdipStartupInput input = { 1, nullptr, 0, 0 };
	void *output[2];
	started = GdiplusStartup(&token, &input, output) == 0;
}

bool StgWritePreview(const std::string &path, const std::vector<StgPage> &pages)
{
	StartGdiplus();
	std::string out = Magic;
	PutInt(out, pages.size());
	for (const StgPage &page : pages)
	{
		std::string tmp = TempFile(), png;
		bool ok = !tmp.empty() && GdipSaveImageToFile(page.gpBitmap, U16(tmp).c_str(), &PngEncoder, nullptr) == 0
			&& ReadFile(tmp, png);
		if (!tmp.empty())
			unlink(tmp.c_str());
		if (!ok)
			return false;
		PutInt(out, png.size());
		out += png;
		PutInt(out, page.text.size());
		out += page.text;
	}
	return WriteFile(path, out);
}

extern "C" {

int LlStgsysStorageOpen(const char16_t *pszFile, int)
{
	std::string data, png, text;
	if (!pszFile || !ReadFile(U8(pszFile), data))
		return -1002;
	if (data.compare(0, Magic.size(), Magic) != 0)
		return -1000;
	size_t pos = Magic.size();
	uint32_t n;
	if (!GetInt(data, pos, n))
		return -1009;
	Storage stg;
	for (uint32_t i = 0; i < n; i++)
	{
		if (!GetBytes(data, pos, png) || !GetBytes(data, pos, text))
			return -1009;
		stg.png.push_back(png);
		stg.text.push_back(text);
	}
	g_storages[g_nextStorage] = stg;
	return g_nextStorage++;
}

int LlStgsysStorageClose(int hStg)
{
	if (!Find(hStg))
		return -1005;
	g_storages.erase(hStg);
	return 0;
}

int LlStgsysGetPageCount(int hStg)
{
	Storage *stg = Find(hStg);
	return stg ? (int)stg->png.size() : -1005;
}

int LlStgsysGetPageBitmap(int hStg, int nPage, void **phBitmap)
{
	Storage *stg = Find(hStg);
	if (!stg || !phBitmap)
		return -1005;
	if (nPage < 0 || nPage >= (int)stg->png.size())
		return -1006;
	StartGdiplus();
	std::string tmp = TempFile();
	bool ok = !tmp.empty() && WriteFile(tmp, stg->png[nPage])
		&& GdipCreateBitmapFromFile(U16(tmp).c_str(), &stg->bitmap) == 0;
	if (!tmp.empty())
		unlink(tmp.c_str());
	if (!ok)
		return -1010;
	*phBitmap = stg->bitmap;
	return 0;
}

int LlStgsysGetPageText(int hStg, int nPage, char16_t *buf, int size)
{
	Storage *stg = Find(hStg);
	if (!stg)
		return -1005;
	if (nPage < 0 || nPage >= (int)stg->text.size())
		return -1006;
	return CopyOut(stg->text[nPage], buf, size);
}

}

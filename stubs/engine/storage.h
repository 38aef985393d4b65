/*
 * Stand-in for the real engine's preview storage (not the real engine): the preview file that a
 * print to the preview writes, and the storage calls that src/PreviewFile.cs imports to read it.
 *
 * A preview file is the line "LL12PREVIEW\n", the page count, then for each page the length and the
 * bytes of its PNG image and the length and the bytes of its text (UTF-8). The count and the lengths
 * are 32-bit little-endian ints.
 */
#ifndef LL12STORAGE_H
#define LL12STORAGE_H

#include <string>
#include <vector>

struct StgPage
{
	void *gpBitmap;		// the page's GpBitmap* (the caller keeps it)
	std::string text;	// the page's text, UTF-8
};

// Starts libgdiplus once, for the storage and the print part
void StartGdiplus();

// Writes the preview file (path in UTF-8): false when a page cannot be encoded or the file written.
bool StgWritePreview(const std::string &path, const std::vector<StgPage> &pages);

extern "C" {
// A storage handle > 0; -1000 for a file that is no preview, -1002 when it cannot be read.
int LlStgsysStorageOpen(const char16_t *pszFile, int bReadOnly);
int LlStgsysStorageClose(int hStg);
int LlStgsysGetPageCount(int hStg);
// The page's (0-based) image as a GpBitmap*, kept by the storage until the next call or the close.
int LlStgsysGetPageBitmap(int hStg, int nPage, void **phBitmap);
// Copies the page's text (UTF-16) into buf; answers its length in chars (call with size 0 to ask).
int LlStgsysGetPageText(int hStg, int nPage, char16_t *buf, int size);
}

#endif

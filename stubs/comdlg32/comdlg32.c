/* Stands in for Windows' comdlg32 save dialog: GetSaveFileName answers with the path STANDIN_SAVE_PATH names. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    uint32_t lStructSize;
    void *hwndOwner;
    void *hInstance;
    const char *lpstrFilter;
    char *lpstrCustomFilter;
    uint32_t nMaxCustFilter;
    uint32_t nFilterIndex;
    char *lpstrFile;
    uint32_t nMaxFile;
} OPENFILENAME;

/* Types the path into the file box and presses Save; no path means the person cancelled. */
int GetSaveFileName(OPENFILENAME *ofn)
{
    const char *path = getenv("STANDIN_SAVE_PATH");
    size_t len;
    if (path == NULL || *path == 0 || ofn == NULL || ofn->lpstrFile == NULL) return 0;
    len = strlen(path);
    if (len + 1 > ofn->nMaxFile) return 0;
    memcpy(ofn->lpstrFile, path, len + 1);
    return 1;
}

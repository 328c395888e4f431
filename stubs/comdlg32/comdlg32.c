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
    char *lpstrFileTitle;
    uint32_t nMaxFileTitle;
    const char *lpstrInitialDir;
    const char *lpstrTitle;
    uint32_t Flags;
    uint16_t nFileOffset;
    uint16_t nFileExtension;
    const char *lpstrDefExt;
    intptr_t lCustData;
    void *lpfnHook;
    const char *lpTemplateName;
    void *pvReserved;
    uint32_t dwReserved;
    uint32_t FlagsEx;
} OPENFILENAME;

/* Types the path into the file box and presses Save; no path means the person cancelled. */
int GetSaveFileName(OPENFILENAME *ofn)
{
    const char *path = getenv("STANDIN_SAVE_PATH");
    size_t len, name;
    const char *dot;
    if (path == NULL || *path == 0 || ofn == NULL || ofn->lpstrFile == NULL) return 0;
    len = strlen(path);
    if (len + 1 > ofn->nMaxFile) return 0;
    memcpy(ofn->lpstrFile, path, len + 1);
    name = strrchr(path, '/') ? (size_t)(strrchr(path, '/') - path + 1) : 0;
    dot = strrchr(path + name, '.');
    ofn->nFileOffset = (uint16_t)name;
    ofn->nFileExtension = (uint16_t)(dot ? dot - path + 1 : len);
    if (ofn->lpstrFileTitle != NULL && len - name + 1 <= ofn->nMaxFileTitle)
        memcpy(ofn->lpstrFileTitle, path + name, len - name + 1);
    return 1;
}

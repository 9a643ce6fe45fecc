/* Stand-in for ReadAreaCode.dll, the native library of the tax-control lock (a device).
 * The lock is played by a text file at `path` with four lines: tax code, terminal number,
 * area code, old tax code. Each call copies its line, NUL-terminated, into the caller's
 * buffer and returns 0; a missing file or line returns 1 and leaves the buffer as it was. */
#include <stdio.h>
#include <string.h>

static int read_line(char *buffer, const char *path, int index)
{
    char line[256];
    int result = 1;
    FILE *file = fopen(path, "r");
    if (file == NULL)
        return 1;
    while (fgets(line, sizeof line, file) != NULL)
    {
        if (index-- == 0)
        {
            line[strcspn(line, "\r\n")] = '\0';
            strcpy(buffer, line);
            result = 0;
            break;
        }
    }
    fclose(file);
    return result;
}

int GetRealTaxCode(char *taxcode, const char *path) { return read_line(taxcode, path, 0); }
int GetKpNo(char *machineno, const char *path) { return read_line(machineno, path, 1); }
int GetAreaCode(char *areacode, const char *path) { return read_line(areacode, path, 2); }
int GetOldTaxCode(char *oldtaxcode, const char *path) { return read_line(oldtaxcode, path, 3); }

/* Stand-in for ss1178.dll, the lock's file-crypt library. FileCryptEx rewrites the file at
 * `path` in place, each byte XORed with the bytes of `code` in turn, so a second call with the
 * same code restores it; the first argument does not change that. */
#include <stdio.h>
#include <string.h>

void FileCryptEx(int i, const char *path, const char *code)
{
    size_t length = strlen(code), n = 0;
    int c;
    FILE *file;
    (void)i;
    if (length == 0 || (file = fopen(path, "r+b")) == NULL)
        return;
    while ((c = fgetc(file)) != EOF)
    {
        fseek(file, -1, SEEK_CUR);
        fputc(c ^ (unsigned char)code[n++ % length], file);
        fseek(file, 0, SEEK_CUR);
    }
    fclose(file);
}

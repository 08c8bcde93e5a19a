/* Stand-in for EDECommDLL_Drive.dll, the vendor's native library that talks to the control box,
   a device not here: each call prints on stderr what it was given, and Download reads the
   firmware file. */
#include <stdio.h>

int connect(int port, int baud)
{
    fprintf(stderr, "connect: COM%d at %d baud\n", port, baud);
    return 0;
}

short disconnect(void)
{
    fprintf(stderr, "disconnect\n");
    return 0;
}

int WriteControllerType(short type)
{
    fprintf(stderr, "controller type: %d\n", type);
    return 0;
}

int Download(int port, int baud, unsigned char *path)
{
    long count = 0;
    FILE *file = fopen((const char *)path, "rb");
    if (file == NULL)
    {
        fprintf(stderr, "download: cannot read %s\n", (const char *)path);
        return -1;
    }
    while (fgetc(file) != EOF)
    {
        count++;
    }
    fclose(file);
    fprintf(stderr, "download: %s, %ld bytes to COM%d at %d baud\n", (const char *)path, count, port, baud);
    return 0;
}

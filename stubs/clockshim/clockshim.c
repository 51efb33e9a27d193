/*
 * Stand-in for the Windows clock: kernel32's SetLocalTime, which the host's DateTimeSet reaches
 * through WINAPI.WinAPI.SetSysTime. Mono resolves kernel32.dll entries that its own config does
 * not map from the process's symbols, so preloading this library is enough.
 * Build: gcc -shared -fPIC -o clockshim.so clockshim.c
 * Use:   LD_PRELOAD=<path>/clockshim.so mono PG_SERVER2.exe
 *
 * It writes the local time it was asked to set to standard error and returns TRUE; this
 * machine's clock is left alone.
 */
#include <stdio.h>

/* Windows' SYSTEMTIME: eight WORDs */
typedef struct
{
    unsigned short wYear;
    unsigned short wMonth;
    unsigned short wDayOfWeek;
    unsigned short wDay;
    unsigned short wHour;
    unsigned short wMinute;
    unsigned short wSecond;
    unsigned short wMilliseconds;
} SYSTEMTIME;

int SetLocalTime(const SYSTEMTIME *st)
{
    fprintf(stderr, "SetLocalTime %04u-%02u-%02u %02u:%02u:%02u.%03u\n", st->wYear, st->wMonth, st->wDay,
            st->wHour, st->wMinute, st->wSecond, st->wMilliseconds);
    return 1;
}

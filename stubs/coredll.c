/* Stand-in for the phone's Coredll.dll: the platform query of a Pocket PC, the one function that
   WindowsVersion imports. Built into libCoredll.so beside WOLT.exe, where Mono looks for it. */
#include <stdint.h>

#define SPI_GETPLATFORMTYPE 0x0101

/* Writes "PocketPC" as UTF-16 into the caller's buffer of uiParam characters; returns 0 for any
   other action or a buffer too small. */
int SystemParametersInfoW(uint32_t uiAction, uint32_t uiParam, uint16_t *pvParam, uint32_t fWinIni)
{
    static const char type[] = "PocketPC";
    uint32_t i;
    if (uiAction != SPI_GETPLATFORMTYPE || pvParam == 0 || uiParam < sizeof(type))
        return 0;
    for (i = 0; i < sizeof(type); i++)
        pvParam[i] = (uint16_t)type[i];
    return 1;
}

/*
 * Stand-in for the native telemetry library ludp.dll, which can't be had. It exports the functions
 * of it that LudpWapper calls and keeps whether the tracker is initialised, but sends and stores no
 * event: a tracked event is only accepted (0) or refused (-1) by that state.
 * Strings come as UTF-16, as .NET passes them for CharSet.Unicode; a BOOL is 4 bytes.
 * ludp.targets builds it with gcc.
 */
#include <stdint.h>
#include <stdlib.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t wchar16;
typedef int32_t BOOL;

static BOOL initialized = 0;

static int track(void)
{
    return initialized ? 0 : -1;
}

/* config points to the LUDP_CONFIG that LudpWapper marshals; the caller frees it after the call. */
EXPORT int initialize2(void *hWnd, const void *config)
{
    initialized = config != NULL;
    return initialized ? 0 : -1;
}

EXPORT BOOL isTrackerInitialized(void)
{
    return initialized;
}

EXPORT int trackEvent2(const wchar16 *category, const wchar16 *action, const wchar16 *label, int value,
                       int pairCount, const void *pairs)
{
    return category != NULL && action != NULL && (pairCount == 0 || pairs != NULL) ? track() : -1;
}

EXPORT int finish(BOOL sync)
{
    initialized = 0;
    return 0;
}

/* The caller frees the returned string (CoTaskMemFree, which is free() here); no device id is kept. */
EXPORT wchar16 *getDeviceID(void)
{
    wchar16 *id = malloc(sizeof(wchar16));
    if (id != NULL)
    {
        id[0] = 0;
    }
    return id;
}

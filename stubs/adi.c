/*
 * Stand-in for the panel PC's device and its native ADI driver (libadi.so), so that the programs
 * run on a machine without the hardware. It is not the driver: the device's values live in the
 * text file named by ADI_DEVICE, a "name value" line each, read when the library loads and written
 * back after each change. A name missing from the file takes its default below; without
 * ADI_DEVICE, changes stay in memory. Build: gcc -shared -fPIC -o libadi.so adi.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* name, default */
#define VALUES(X) \
    X(battery, 0) X(ups, 1) X(ups_low_battery_shutdown, 60) X(ups_shutdown, 0) \
    X(user_serial_id, 0) X(panel_lock_time, 0) X(panels, 1) X(panel_locked, 0) \
    X(keys_valid, 1) X(key_layer, 0) X(key_layer_mode, 0) X(key_count, 32) X(keys_enabled, 1) \
    X(key_switches, 0) X(if1, 1) X(if2, 1) X(relay1, 0) X(relay2, 0)

#define DEFINE(name, value) static long name = value;
VALUES(DEFINE)

#define ENTRY(name, value) { #name, &name },
static const struct { const char *name; long *value; } values[] = { VALUES(ENTRY) };
#define COUNT (sizeof(values) / sizeof(values[0]))

/* pressed keys 0 to 127: key n is bit n % 8 of byte n / 8 */
static unsigned char pressed[16];

static int is_pressed(int key)
{
    return (pressed[key / 8] >> (key % 8)) & 1;
}

/* the error codes, one for each cause */
enum { NO_UPS = 1, NO_PANEL = 2, NO_PANEL_SELECTED = 3, NO_MODULE = 4, UNKNOWN_VALUE = 5 };

/* the values of the enums in VALVINOR.Adi.Interop */
enum { CMOS_BATTERY_STATE = 1, UPS_EXISTS = 2, UPS_LOW_BATTERY_SHUTDOWN = 3 };
enum { KEY_CFG_VALID = 1 };
enum { LIGHTNING_READY = 1 };
enum { ALL_CATEGORIES = 0 };

static int last_error;
static int selected_panel = -1;

static long number(const char *text)
{
    return strtol(text, NULL, strncmp(text, "0x", 2) && strncmp(text, "0X", 2) ? 10 : 16);
}

__attribute__((constructor)) static void load(void)
{
    const char *path = getenv("ADI_DEVICE");
    FILE *file = path ? fopen(path, "r") : NULL;
    char line[256], name[64], text[64];
    if (!file)
        return;
    while (fgets(line, sizeof line, file))
    {
        if (sscanf(line, "%63s %63s", name, text) != 2)
            continue;
        long value = number(text);
        if (!strcmp(name, "pressed"))
        {
            if (value >= 0 && value < 128)
                pressed[value / 8] |= 1 << (value % 8);
            continue;
        }
        for (size_t i = 0; i < COUNT; i++)
            if (!strcmp(name, values[i].name))
                *values[i].value = value;
    }
    fclose(file);
}

static int save(void)
{
    const char *path = getenv("ADI_DEVICE");
    FILE *file = path ? fopen(path, "w") : NULL;
    if (!file)
        return 1;
    for (size_t i = 0; i < COUNT; i++)
        fprintf(file, "%s %ld\n", values[i].name, *values[i].value);
    for (int key = 0; key < 128; key++)
        if (is_pressed(key))
            fprintf(file, "pressed %d\n", key);
    fclose(file);
    return 1;
}

static int fail(int error)
{
    last_error = error;
    return 0;
}

static int set(long *value, long to)
{
    *value = to;
    return save();
}

static int panel_selected(void)
{
    return selected_panel >= 0 || fail(NO_PANEL_SELECTED);
}

/* the module's ready relay, or NULL (and the error set) when it can't be reached */
static long *relay(int value, int module, int index)
{
    if (value != LIGHTNING_READY || index != 0 || (module != 1 && module != 2))
        return fail(UNKNOWN_VALUE), NULL;
    if (!(module == 1 ? if1 : if2))
        return fail(NO_MODULE), NULL;
    return module == 1 ? &relay1 : &relay2;
}

int AdiGetLastError(void)
{
    return last_error;
}

/* data points to an int (CmosBatteryState), a BOOL (UpsExists) or a short (the shutdown time) */
int AdiGetHardwareValue(int value, void *data)
{
    switch (value)
    {
    case CMOS_BATTERY_STATE:
        *(int *)data = (int)battery;
        return 1;
    case UPS_EXISTS:
        *(int *)data = ups != 0;
        return 1;
    case UPS_LOW_BATTERY_SHUTDOWN:
        if (!ups)
            return fail(NO_UPS);
        *(short *)data = (short)ups_low_battery_shutdown;
        return 1;
    }
    return fail(UNKNOWN_VALUE);
}

int AdiSetHardwareValue(int value, short data)
{
    if (value != UPS_LOW_BATTERY_SHUTDOWN)
        return fail(UNKNOWN_VALUE);
    return ups ? set(&ups_low_battery_shutdown, data) : fail(NO_UPS);
}

int AdiShutdownUps(int delay)
{
    return ups ? set(&ups_shutdown, delay) : fail(NO_UPS);
}

int AdiGetUserSerialId(int *sid)
{
    *sid = (int)user_serial_id;
    return 1;
}

int AdiSetUserSerialId(int sid)
{
    return set(&user_serial_id, sid);
}

int AdiGetPanelLockTime(int *lock_time)
{
    *lock_time = (int)panel_lock_time;
    return 1;
}

int AdiSetPanelLockTime(int lock_time)
{
    return set(&panel_lock_time, lock_time);
}

int AdiSelectPanel(unsigned char panel)
{
    if (panel >= panels)
        return fail(NO_PANEL);
    selected_panel = panel;
    return 1;
}

int AdiIsPanelLocked(int *locked)
{
    if (!panel_selected())
        return 0;
    *locked = panel_locked != 0;
    return 1;
}

int AdiLockPanel(int locked, int mode)
{
    if (!panel_selected())
        return 0;
    if (mode != ALL_CATEGORIES)
        return fail(UNKNOWN_VALUE);
    return set(&panel_locked, locked != 0);
}

int AdiGetKeyCfgValue(int value, int *state)
{
    if (!panel_selected())
        return 0;
    if (value != KEY_CFG_VALID)
        return fail(UNKNOWN_VALUE);
    *state = keys_valid != 0;
    return 1;
}

int AdiGetKeyLayer(unsigned char *layer)
{
    if (!panel_selected())
        return 0;
    *layer = (unsigned char)key_layer;
    return 1;
}

int AdiSetKeyLayer(unsigned char layer)
{
    return panel_selected() && set(&key_layer, layer);
}

int AdiGetKeyLayerMode(int *mode)
{
    if (!panel_selected())
        return 0;
    *mode = (int)key_layer_mode;
    return 1;
}

int AdiGetKeyCount(unsigned char *count)
{
    if (!panel_selected())
        return 0;
    *count = (unsigned char)key_count;
    return 1;
}

int AdiEnableKeys(int enable)
{
    return panel_selected() && set(&keys_enabled, enable != 0);
}

int AdiGetKeySwitches(unsigned char *switches)
{
    if (!panel_selected())
        return 0;
    *switches = (unsigned char)key_switches;
    return 1;
}

int AdiGetKeyMatrix(unsigned char *matrix)
{
    if (!panel_selected())
        return 0;
    memcpy(matrix, pressed, sizeof pressed);
    return 1;
}

int AdiGetKey(unsigned char key, int *state)
{
    if (!panel_selected())
        return 0;
    if (key >= 128)
        return fail(UNKNOWN_VALUE);
    *state = is_pressed(key);
    return 1;
}

int AdiGetModuleHardwareValue(int value, int module, int index, int *state)
{
    long *state_of = relay(value, module, index);
    if (!state_of)
        return 0;
    *state = *state_of != 0;
    return 1;
}

int AdiSetModuleHardwareValue(int value, int module, int index, int state)
{
    long *state_of = relay(value, module, index);
    return state_of && set(state_of, state != 0);
}

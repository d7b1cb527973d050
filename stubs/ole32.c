/* Stand-in for Windows' ole32 COM runtime, which Mono calls when Form1.createShortcut activates
 * the shell's class by its CLSID. Mono 6.8 aborts the whole process when that activation fails,
 * so this CoCreateInstance hands back a bare object that answers only to IUnknown: the cast to
 * WshShell then throws InvalidCastException, and createShortcut returns false for the .lnk.
 * Built as libole32.so and found through LD_LIBRARY_PATH (see README). */
#include <string.h>

typedef struct bareObject {
	void **vtable;
	unsigned refs;
} bareObject;

/* IID_IUnknown, {00000000-0000-0000-C000-000000000046}, as it lies in memory. */
static const unsigned char iidUnknown[16] = { 0, 0, 0, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46 };

static int queryInterface(bareObject *self, const unsigned char *iid, void **result)
{
	if ((memcmp(iid, iidUnknown, 16) == 0)) {
		self->refs++;
		*result = self;
		return 0;
	}
	*result = 0;
	return (int)0x80004002;	/* E_NOINTERFACE */
}

static unsigned addRef(bareObject *self)
{
	return ++self->refs;
}

static unsigned release(bareObject *self)
{
	return --self->refs;
}

static void *bareVtable[] = { (void *)queryInterface, (void *)addRef, (void *)release };
static bareObject bare = { bareVtable, 1 };

int CoCreateInstance(const void *clsid, void *outer, unsigned context, const unsigned char *iid, void **result)
{
	return queryInterface(&bare, iid, result);
}

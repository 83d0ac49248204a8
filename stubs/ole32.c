/* Stand-in for Windows Script Host's shell object (WshShell) on machines without COM. Built as
   stubs/libole32.so, Mono loads it for ole32.dll. CoCreateInstance hands out a WshShell whose
   CreateShortcut returns a shortcut that Save writes as a plain text file at the shortcut's path,
   one line each for its target path, description and icon location. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef uint16_t *BSTR; /* UTF-16, with its byte length in the 4 bytes before the pointer */
typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } GUID;

#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_FAIL ((HRESULT)0x80004005)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)

static const GUID IID_IUnknown = {0, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IDispatch = {0x00020400, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID CLSID_WshShell = {0x72C24DD5, 0xD70A, 0x438B, {0x8A, 0x42, 0x98, 0x42, 0x4B, 0x88, 0xAF, 0xB8}};
static const GUID IID_WshShell = {0x41904400, 0xBE18, 0x11D3, {0xA2, 0x8B, 0x00, 0x10, 0x4B, 0xD3, 0x50, 0x90}};
static const GUID IID_IWshShortcut = {0xF935DC23, 0x1CF0, 0x11D0, {0xAD, 0xB9, 0x00, 0xC0, 0x4F, 0xD5, 0x8A, 0x0B}};

/* A shortcut's values: its own path, then TargetPath, Description and IconLocation. */
enum { PATH, TARGET_PATH, DESCRIPTION, ICON_LOCATION, VALUE_COUNT };

typedef struct {
  void **vtbl;
  uint32_t refs;
  const GUID *iid;
  char *values[VALUE_COUNT];
} Object;

static HRESULT QueryInterface(Object *self, const GUID *iid, void **out) {
  if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, &IID_IDispatch, sizeof(GUID)) &&
      memcmp(iid, self->iid, sizeof(GUID))) {
    *out = NULL;
    return E_NOINTERFACE;
  }
  self->refs++;
  *out = self;
  return S_OK;
}

static uint32_t AddRef(Object *self) { return ++self->refs; }

static uint32_t Release(Object *self) {
  if (--self->refs) return self->refs;
  for (int i = 0; i < VALUE_COUNT; i++) free(self->values[i]);
  free(self);
  return 0;
}

/* IDispatch's members and the getters: the program calls none of them. */
static HRESULT NotCalled(void) { return E_NOTIMPL; }

static Object *NewObject(void **vtbl, const GUID *iid) {
  Object *object = calloc(1, sizeof(Object));
  object->vtbl = vtbl;
  object->refs = 1;
  object->iid = iid;
  return object;
}

static char *ToUtf8(BSTR text) {
  char *in = (char *)text, *out, *end;
  size_t inLeft = text ? ((uint32_t *)text)[-1] : 0, outLeft = inLeft * 3 / 2 + 1;
  end = out = calloc(1, outLeft);
  iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
  iconv(cd, &in, &inLeft, &end, &outLeft);
  iconv_close(cd);
  return out;
}

static HRESULT SetValue(Object *self, int index, BSTR value) {
  free(self->values[index]);
  self->values[index] = ToUtf8(value);
  return S_OK;
}

static HRESULT SetTargetPath(Object *self, BSTR value) { return SetValue(self, TARGET_PATH, value); }
static HRESULT SetDescription(Object *self, BSTR value) { return SetValue(self, DESCRIPTION, value); }
static HRESULT SetIconLocation(Object *self, BSTR value) { return SetValue(self, ICON_LOCATION, value); }

static HRESULT Save(Object *self) {
  FILE *file = fopen(self->values[PATH], "w");
  if (!file) return E_FAIL;
  for (int i = TARGET_PATH; i < VALUE_COUNT; i++) fprintf(file, "%s\n", self->values[i] ? self->values[i] : "");
  return fclose(file) ? E_FAIL : S_OK;
}

/* Mono calls a dual interface's members from slot 7 on, in declaration order, a property's getter
   and setter counted one each; slots 0-2 are IUnknown's and 3-6 IDispatch's. */
static void *ShortcutVtbl[] = {QueryInterface, AddRef, Release, NotCalled, NotCalled, NotCalled, NotCalled,
                               NotCalled /* FullName */, NotCalled, SetDescription, NotCalled, SetIconLocation,
                               NotCalled, SetTargetPath, Save};

static HRESULT CreateShortcut(Object *self, BSTR path, Object **shortcut) {
  *shortcut = NewObject(ShortcutVtbl, &IID_IWshShortcut);
  (*shortcut)->values[PATH] = ToUtf8(path);
  return S_OK;
}

static void *ShellVtbl[] = {QueryInterface, AddRef, Release, NotCalled, NotCalled, NotCalled, NotCalled,
                            CreateShortcut};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out) {
  if (memcmp(clsid, &CLSID_WshShell, sizeof(GUID))) {
    *out = NULL;
    return REGDB_E_CLASSNOTREG;
  }
  Object *shell = NewObject(ShellVtbl, &IID_WshShell);
  HRESULT result = QueryInterface(shell, iid, out);
  Release(shell);
  return result;
}

/* Stand-in for Windows' COM activation (ole32's CoCreateInstance), for Mono on Linux.
   Mono makes a COM object (Activator.CreateInstance of a CLSID's type, a ComImport coclass) through
   CoCreateInstance in ole32.dll. Without that library, or when it fails, Debian's x86-64 Mono 6.8 aborts
   the whole process instead of throwing. Nothing is registered here: every class is made as an object that
   answers IUnknown alone, so each cast of it to the interface the code wants fails with InvalidCastException,
   which the code's own catch takes as it takes an unregistered class. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
#define S_OK ((HRESULT)0)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)

typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
static const GUID IID_IUnknown = { 0, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

typedef struct Unknown Unknown;
typedef struct {
	HRESULT (*QueryInterface)(Unknown *self, const GUID *riid, void **ppv);
	uint32_t (*AddRef)(Unknown *self);
	uint32_t (*Release)(Unknown *self);
} UnknownVtbl;
struct Unknown { const UnknownVtbl *lpVtbl; uint32_t refs; };

static uint32_t AddRef(Unknown *self) { return __atomic_add_fetch(&self->refs, 1, __ATOMIC_SEQ_CST); }

static uint32_t Release(Unknown *self)
{
	uint32_t refs = __atomic_sub_fetch(&self->refs, 1, __ATOMIC_SEQ_CST);
	if (refs == 0)
		free(self);
	return refs;
}

static HRESULT QueryInterface(Unknown *self, const GUID *riid, void **ppv)
{
	if (ppv == NULL)
		return E_POINTER;
	if (riid == NULL || memcmp(riid, &IID_IUnknown, sizeof(GUID)) != 0) {
		*ppv = NULL;
		return E_NOINTERFACE;
	}
	AddRef(self);
	*ppv = self;
	return S_OK;
}

static const UnknownVtbl UnknownMethods = { QueryInterface, AddRef, Release };

HRESULT CoCreateInstance(const GUID *rclsid, void *pUnkOuter, uint32_t dwClsContext, const GUID *riid, void **ppv)
{
	Unknown *obj;
	HRESULT hr;
	if (ppv == NULL)
		return E_POINTER;
	*ppv = NULL;
	obj = malloc(sizeof(Unknown));
	if (obj == NULL)
		return E_OUTOFMEMORY;
	obj->lpVtbl = &UnknownMethods;
	obj->refs = 1;
	hr = QueryInterface(obj, riid, ppv);
	Release(obj);
	return hr;
}

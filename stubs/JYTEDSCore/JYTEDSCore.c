/*
 * Stand-in for JYTEDSCore, the native IEEE 1451.4 TEDS parser that part 007 (ZendaRio.JY.Sensors,
 * src/TEDS/TEDSImport.cs) calls through P/Invoke and that cannot be had. It exports the entry points
 * the managed code calls, with the structs of src/TEDS/TempStructure.cs, and decodes the bytes it is
 * given. The 007 project builds it with gcc as libJYTEDSCore.so and copies it next to every assembly
 * that loads part 007, where Mono's DllImport of "JYTEDSCore.dll" finds it.
 *
 * Bit layout it decodes
 * ---------------------
 * Bit n of the data is bit (n % 8) of byte n / 8; every field is read from its lowest bit up.
 *
 * Checksum (checksumIncluded != 0): the data is a row of 32-byte pages (the last may be shorter);
 * the first byte of each page is a checksum making the bytes of the page sum to 0 modulo 256. Every
 * page is checked and its checksum byte removed before decoding.
 *
 * Basic TEDS, bits 0-63: manufacturer ID 14, model number 15, version letter 5 (Chr5: code c is the
 * ASCII character 0x40 + c, so 1 = 'A'), version number 6, serial number 24. TEDS versions v0.9 (0)
 * and v1.0 (1) share this layout.
 *
 * Then blocks, each opened by a 2-bit selector:
 *   0  standard template (manufacturer ID 0): template ID 8, then the fields of that template;
 *   1  manufacturer template: manufacturer ID 14, template ID 8 (the stand-in knows none);
 *   2  reserved;
 *   3  end selector, 1 bit: 0 = end of the TEDS, 1 = user data follows: 7-bit ASCII characters up
 *      to a character 0 or the end of the data.
 * Decoding also ends when fewer than 2 bits are left. An unknown template or selector is an error.
 *
 * Field kinds: UnInt n (unsigned integer), Enum n (index into a list of names), ConRes n (value =
 * start + k * step), ConRelRes n (value = start * (1 + 2 * tol)^k), Single 32 (IEEE 754 float).
 * Counts (N_...) shape the template and are not listed as properties.
 *   Template 40 "Calibration table":
 *     CalTable_Domain Enum 1 (Electrical, Physical); CalTable_N_Pts UnInt 7; then per point
 *     CalTable_DomainValue ConRes 16 (0, 0.002 %) and CalTable_RangeValue ConRes 21 (-100, 0.0001 %).
 *   Template 41 "Calibration curve (polynomial)":
 *     CalCurve_Domain Enum 1; CalCurve_N_Segs UnInt 5; per segment CalCurve_PieceStart ConRes 16
 *     (0, 0.002 %), CalCurve_N_Coefs UnInt 5, then per term CalCurve_Power UnInt 5 and CalCurve_Coef
 *     Single 32.
 *   Template 42 "Frequency response table":
 *     FreqResp_N_Pts UnInt 7; per point FreqResp_Freq ConRelRes 16 (0.01 Hz, tol 0.00015) and
 *     FreqResp_Ampl ConRes 16 (-50, 0.002 %).
 * The template file directory is not read: these templates are built in.
 */
#include <math.h>
#include <stdarg.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

enum { TEDS_OK = 0, TEDS_ERR_ARG = -1, TEDS_ERR_CHECKSUM = -2, TEDS_ERR_SHORT = -3,
       TEDS_ERR_TEMPLATE = -4, TEDS_ERR_INDEX = -5, TEDS_ERR_VERSION = -6, TEDS_ERR_MEMORY = -7 };

/* TEDSPropertyDataType order in TEDSManager.cs */
enum { DT_UNINT = 1, DT_CONRELRES = 10, DT_CONRES = 11, DT_SINGLE = 12, DT_ENUM = 13 };
enum { ACCESS_CAL = 1 };

#pragma pack(push, 4)
typedef struct { uint16_t ManufactureID, ModelNumber; uint8_t VersionLetter; uint16_t VersionNumber; uint32_t SerialNumber; } BasicTEDSImport;
typedef struct { uint16_t index, manufactureID, templateID; char Name[128]; } TemplateTEDSInfoImport;
typedef struct {
    uint16_t index; char Name[32]; char Description[128]; int32_t AccessLevel; int32_t BitCount;
    uint8_t PysicalUnit[16]; int32_t DataType; uint8_t RawData[128]; int32_t RawDataBitCount;
    char StringValue[128]; double DoubleValue; int32_t IntValue;
} TEDSPropertyImport;
#pragma pack(pop)
_Static_assert(sizeof(BasicTEDSImport) == 12 && sizeof(TemplateTEDSInfoImport) == 134, "layout");
_Static_assert(sizeof(TEDSPropertyImport) == 464 && offsetof(TEDSPropertyImport, DoubleValue) == 452, "layout");

typedef struct { TemplateTEDSInfoImport info; int count; TEDSPropertyImport *props; } Template;

typedef struct {
    char error[256];
    BasicTEDSImport basic;
    int templateCount; Template *templates;
    int userLength; char *userData;
    const uint8_t *data; long bitCount, pos;   /* bit reader, only while parsing */
} Handle;

typedef struct {
    const char *name, *description, *unit; int type, bits; double start, step; const char *const *names;
} FieldDef;

static __thread char lastError[256];
static const char *const calSetNames[] = { "Electrical", "Physical" };

static const FieldDef CalTableDomain = { "CalTable_Domain", "Calibration set of the domain values", "", DT_ENUM, 1, 0, 0, calSetNames };
static const FieldDef CalTableDomainValue = { "CalTable_DomainValue", "Domain value of a calibration point", "%", DT_CONRES, 16, 0, 0.002, NULL };
static const FieldDef CalTableRangeValue = { "CalTable_RangeValue", "Range value of a calibration point", "%", DT_CONRES, 21, -100, 0.0001, NULL };
static const FieldDef CalCurveDomain = { "CalCurve_Domain", "Calibration set of the segment starts", "", DT_ENUM, 1, 0, 0, calSetNames };
static const FieldDef CalCurvePieceStart = { "CalCurve_PieceStart", "Start of a polynomial segment", "%", DT_CONRES, 16, 0, 0.002, NULL };
static const FieldDef CalCurvePower = { "CalCurve_Power", "Power of a polynomial term", "", DT_UNINT, 5, 0, 0, NULL };
static const FieldDef CalCurveCoef = { "CalCurve_Coef", "Coefficient of a polynomial term", "", DT_SINGLE, 32, 0, 0, NULL };
static const FieldDef FreqRespFreq = { "FreqResp_Freq", "Frequency of a response point", "Hz", DT_CONRELRES, 16, 0.01, 0.00015, NULL };
static const FieldDef FreqRespAmpl = { "FreqResp_Ampl", "Amplitude of a response point", "%", DT_CONRES, 16, -50, 0.002, NULL };

__attribute__((format(printf, 3, 4)))
static int fail(Handle *h, int code, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    vsnprintf(lastError, sizeof lastError, format, args);
    va_end(args);
    if (h)
        memcpy(h->error, lastError, sizeof lastError);
    return code;
}

/* Reads count bits (at most 64) from the lowest up; returns 0 when the data ends first. */
static int read_bits(Handle *h, int count, uint64_t *value)
{
    if (h->bitCount - h->pos < count)
        return 0;
    *value = 0;
    for (int i = 0; i < count; i++, h->pos++)
        if (h->data[h->pos / 8] >> (h->pos % 8) & 1)
            *value |= (uint64_t)1 << i;
    return 1;
}

static int read_count(Handle *h, int bits, int templateID, const char *name, uint64_t *value)
{
    if (!read_bits(h, bits, value))
        return fail(h, TEDS_ERR_SHORT, "TEDS data ends inside template %d (%s).", templateID, name);
    return TEDS_OK;
}

/* Reads one field of def into a new property of t. */
static int add_property(Handle *h, Template *t, const FieldDef *def)
{
    uint64_t k;
    if (!read_bits(h, def->bits, &k))
        return fail(h, TEDS_ERR_SHORT, "TEDS data ends inside template %d (%s).", t->info.templateID, def->name);
    TEDSPropertyImport *props = realloc(t->props, (t->count + 1) * sizeof *props);
    if (!props)
        return fail(h, TEDS_ERR_MEMORY, "Out of memory.");
    t->props = props;
    TEDSPropertyImport *p = &props[t->count];
    memset(p, 0, sizeof *p);
    p->index = (uint16_t)t->count++;
    snprintf(p->Name, sizeof p->Name, "%s", def->name);
    snprintf(p->Description, sizeof p->Description, "%s", def->description);
    snprintf((char *)p->PysicalUnit, sizeof p->PysicalUnit, "%s", def->unit);
    p->AccessLevel = ACCESS_CAL;
    p->BitCount = p->RawDataBitCount = def->bits;
    p->DataType = def->type;
    for (int i = 0; i < def->bits; i++)
        p->RawData[i / 8] |= (uint8_t)((k >> i & 1) << (i % 8));
    switch (def->type) {
    case DT_ENUM:
        p->IntValue = (int32_t)k;
        p->DoubleValue = (double)k;
        snprintf(p->StringValue, sizeof p->StringValue, "%s", def->names[k]);
        return TEDS_OK;
    case DT_UNINT:
        p->IntValue = (int32_t)k;
        p->DoubleValue = (double)k;
        snprintf(p->StringValue, sizeof p->StringValue, "%d", p->IntValue);
        return TEDS_OK;
    case DT_SINGLE: {
        uint32_t bits32 = (uint32_t)k;
        float f;
        memcpy(&f, &bits32, sizeof f);
        p->DoubleValue = f;
        break;
    }
    case DT_CONRES:
        p->DoubleValue = def->start + (double)k * def->step;
        break;
    default: /* DT_CONRELRES */
        p->DoubleValue = def->start * pow(1 + 2 * def->step, (double)k);
        break;
    }
    snprintf(p->StringValue, sizeof p->StringValue, "%g", p->DoubleValue);
    return TEDS_OK;
}

/* Decodes the fields of template t (its IDs already read) following the layout at the top. */
static int decode_template(Handle *h, Template *t)
{
    uint64_t n, m;
    int tid = t->info.templateID, r = TEDS_OK;
    if (t->info.manufactureID != 0 || tid < 40 || tid > 42)
        return fail(h, TEDS_ERR_TEMPLATE, "Unknown template: manufacturer ID %d, template ID %d.", t->info.manufactureID, tid);
    snprintf(t->info.Name, sizeof t->info.Name, "%s",
             tid == 40 ? "Calibration table" : tid == 41 ? "Calibration curve (polynomial)" : "Frequency response table");
    if (tid == 40) {
        if ((r = add_property(h, t, &CalTableDomain)) || (r = read_count(h, 7, tid, "CalTable_N_Pts", &n)))
            return r;
        for (uint64_t i = 0; i < n && !r; i++)
            if (!(r = add_property(h, t, &CalTableDomainValue)))
                r = add_property(h, t, &CalTableRangeValue);
    } else if (tid == 41) {
        if ((r = add_property(h, t, &CalCurveDomain)) || (r = read_count(h, 5, tid, "CalCurve_N_Segs", &n)))
            return r;
        for (uint64_t i = 0; i < n && !r; i++) {
            if ((r = add_property(h, t, &CalCurvePieceStart)) || (r = read_count(h, 5, tid, "CalCurve_N_Coefs", &m)))
                return r;
            for (uint64_t j = 0; j < m && !r; j++)
                if (!(r = add_property(h, t, &CalCurvePower)))
                    r = add_property(h, t, &CalCurveCoef);
        }
    } else {
        if ((r = read_count(h, 7, tid, "FreqResp_N_Pts", &n)))
            return r;
        for (uint64_t i = 0; i < n && !r; i++)
            if (!(r = add_property(h, t, &FreqRespFreq)))
                r = add_property(h, t, &FreqRespAmpl);
    }
    return r;
}

static int decode(Handle *h)
{
    uint64_t mid, model, letter, number, serial, selector, id, c;
    if (!read_bits(h, 14, &mid) || !read_bits(h, 15, &model) || !read_bits(h, 5, &letter) ||
        !read_bits(h, 6, &number) || !read_bits(h, 24, &serial))
        return fail(h, TEDS_ERR_SHORT, "TEDS data holds %ld bits, fewer than the 64 of Basic TEDS.", h->bitCount);
    h->basic.ManufactureID = (uint16_t)mid;
    h->basic.ModelNumber = (uint16_t)model;
    h->basic.VersionLetter = (uint8_t)(0x40 + letter);
    h->basic.VersionNumber = (uint16_t)number;
    h->basic.SerialNumber = (uint32_t)serial;

    while (read_bits(h, 2, &selector)) {
        if (selector == 3) {
            if (!read_bits(h, 1, &c) || c == 0)
                return TEDS_OK;
            h->userData = malloc((size_t)(h->bitCount / 7 + 1));
            if (!h->userData)
                return fail(h, TEDS_ERR_MEMORY, "Out of memory.");
            while (read_bits(h, 7, &c) && c != 0)
                h->userData[h->userLength++] = (char)c;
            return TEDS_OK;
        }
        if (selector == 2)
            return fail(h, TEDS_ERR_TEMPLATE, "Reserved selector 2 at bit %ld.", h->pos - 2);
        mid = 0;
        if ((selector == 1 && !read_bits(h, 14, &mid)) || !read_bits(h, 8, &id))
            return fail(h, TEDS_ERR_SHORT, "TEDS data ends inside a template ID.");
        Template *templates = realloc(h->templates, (h->templateCount + 1) * sizeof *templates);
        if (!templates)
            return fail(h, TEDS_ERR_MEMORY, "Out of memory.");
        h->templates = templates;
        Template *t = &templates[h->templateCount];
        memset(t, 0, sizeof *t);
        t->info.index = (uint16_t)h->templateCount++;
        t->info.manufactureID = (uint16_t)mid;
        t->info.templateID = (uint16_t)id;
        int r = decode_template(h, t);
        if (r)
            return r;
    }
    return TEDS_OK;
}

EXPORT void TEDS_ReleaseHandle(void *handle)
{
    Handle *h = handle;
    if (!h)
        return;
    for (int i = 0; i < h->templateCount; i++)
        free(h->templates[i].props);
    free(h->templates);
    free(h->userData);
    free(h);
}

EXPORT int TEDS_ParseTEDSData(const uint8_t *raw, int length, void **handle, int checksumIncluded, const char *templateDirectory)
{
    (void)templateDirectory;
    if (!handle)
        return fail(NULL, TEDS_ERR_ARG, "No handle pointer given.");
    Handle *h = calloc(1, sizeof *h);
    *handle = h;
    if (!h)
        return fail(NULL, TEDS_ERR_MEMORY, "Out of memory.");
    if (!raw || length <= 0)
        return fail(h, TEDS_ERR_ARG, "No TEDS data given.");
    uint8_t *data = malloc((size_t)length);
    if (!data)
        return fail(h, TEDS_ERR_MEMORY, "Out of memory.");
    int count = 0;
    for (int page = 0; page * 32 < length; page++) {
        int start = page * 32, end = start + 32 < length ? start + 32 : length;
        uint8_t sum = 0;
        for (int i = start; i < end; i++)
            sum = (uint8_t)(sum + raw[i]);
        if (checksumIncluded && sum != 0) {
            free(data);
            return fail(h, TEDS_ERR_CHECKSUM, "Checksum error in page %d: its bytes sum to 0x%02X instead of 0.", page, sum);
        }
        for (int i = checksumIncluded ? start + 1 : start; i < end; i++)
            data[count++] = raw[i];
    }
    h->data = data;
    h->bitCount = 8L * count;
    int r = decode(h);
    h->data = NULL;
    free(data);
    return r;
}

static Handle *valid(void *handle)
{
    if (!handle)
        fail(NULL, TEDS_ERR_ARG, "Invalid TEDS handle.");
    return handle;
}

EXPORT int TEDS_GetBasicTEDS(void *handle, BasicTEDSImport *basic, int version)
{
    Handle *h = valid(handle);
    if (!h || !basic)
        return TEDS_ERR_ARG;
    if (version != 0 && version != 1)
        return fail(h, TEDS_ERR_VERSION, "Unknown TEDS version %d.", version);
    *basic = h->basic;
    return TEDS_OK;
}

EXPORT int TEDS_GetNumberOfTemplateTEDS(void *handle, int *count)
{
    Handle *h = valid(handle);
    if (!h || !count)
        return TEDS_ERR_ARG;
    *count = h->templateCount;
    return TEDS_OK;
}

EXPORT int TEDS_GetAllTemplateTEDSInfo(void *handle, TemplateTEDSInfoImport *infos, int count)
{
    Handle *h = valid(handle);
    if (!h || (!infos && count > 0))
        return TEDS_ERR_ARG;
    for (int i = 0; i < count && i < h->templateCount; i++)
        infos[i] = h->templates[i].info;
    return TEDS_OK;
}

EXPORT int TEDS_GetNumberOfPropeties(void *handle, int templateIndex, int *count)
{
    Handle *h = valid(handle);
    if (!h || !count)
        return TEDS_ERR_ARG;
    if (templateIndex < 0 || templateIndex >= h->templateCount)
        return fail(h, TEDS_ERR_INDEX, "Template index %d out of range (%d templates).", templateIndex, h->templateCount);
    *count = h->templates[templateIndex].count;
    return TEDS_OK;
}

EXPORT int TEDS_GetAllProperties(void *handle, int templateIndex, TEDSPropertyImport *props, int count)
{
    int n, r = TEDS_GetNumberOfPropeties(handle, templateIndex, &n);
    if (r)
        return r;
    if (!props && count > 0)
        return TEDS_ERR_ARG;
    for (int i = 0; i < count && i < n; i++)
        props[i] = ((Handle *)handle)->templates[templateIndex].props[i];
    return TEDS_OK;
}

EXPORT int TEDS_GetLengthOfUserData(void *handle, int *length)
{
    Handle *h = valid(handle);
    if (!h || !length)
        return TEDS_ERR_ARG;
    *length = h->userLength;
    return TEDS_OK;
}

EXPORT int TEDS_GetUserData(void *handle, uint8_t *buffer, int length)
{
    Handle *h = valid(handle);
    if (!h || (!buffer && length > 0))
        return TEDS_ERR_ARG;
    if (h->userLength > 0)
        memcpy(buffer, h->userData, (size_t)(length < h->userLength ? length : h->userLength));
    return TEDS_OK;
}

EXPORT void TEDS_GetErrorMessage(void *handle, uint8_t *message, int length)
{
    if (!message || length <= 0)
        return;
    snprintf((char *)message, (size_t)length, "%s", handle ? ((Handle *)handle)->error : lastError);
}

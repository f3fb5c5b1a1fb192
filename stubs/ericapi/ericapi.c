/*
 * Stand-in for ERiC, the tax authority's native library that checks, encrypts and sends
 * ELSTER filings and fetches their protocols. The real library is not available here, so
 * this small library implements the functions that the program's wrapper
 * BraneZo.EricModule.Eric imports, written from what the program's callers expect:
 *
 *  - start and end (log folder), proxy setting (answered OK; the server is local), version
 *    information and error texts;
 *  - checks of tax ids, tax numbers and tax office numbers, and a small table of tax offices;
 *  - a PIN-protected key file ("certificate"): create, open, PIN status, public key; a wrong PIN
 *    is refused each time, the key file has no retry counter and never locks;
 *  - the transfer header around a data part, and a check of the transfer XML (for a wage-tax
 *    return also the recipient "F" and Anmeldungssteuern/Steuerfall) that reports each fault as
 *    "Fehler: XML Document in Zeile N ...";
 *  - a plain stand-in of the tax authority's server inside EricBearbeiteVorgang: a filing that is
 *    sent is kept in the folder "Posteingang" under the log folder and answered with a transfer
 *    ticket computed from it; protocol requests (Anfrage, Abholung, Empfangsbestaetigung) are
 *    answered from what was kept, the protocol coming as a "Datenpaket" that only the holder of
 *    the key file can turn back into text (EricDekodiere, PIN needed).
 *
 * Strings are UTF-8. Strings handed out are allocated here and released with EricFreeString.
 * The "encryption" is a SHA-256 key stream, enough to tie a Datenpaket to its key file and PIN;
 * it is not meant to protect real data.
 * Build: gcc -shared -fPIC -O2 -o libericapi.so ericapi.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <stdarg.h>
#include <time.h>
#include <dirent.h>
#include <errno.h>
#include <sys/stat.h>
#include <sys/types.h>

#define EXPORT __attribute__((visibility("default")))

/* Error codes (the numbers of the wrapper's enum eric_fehlercode). */
#define ERIC_OK 0
#define ERIC_GLOBAL_PRUEF_FEHLER 610001002
#define ERIC_GLOBAL_FEHLERMELDUNG_NICHT_VORHANDEN 610001007
#define ERIC_GLOBAL_DATEI_NICHT_GEFUNDEN 610001014
#define ERIC_GLOBAL_STEUERNUMMER_UNGUELTIG 610001016
#define ERIC_GLOBAL_ILLEGAL_STATE 610001017
#define ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR 610001102
#define ERIC_GLOBAL_VERSCHLUESSELUNGS_PARAMETER_NICHT_ANGEGEBEN 610001206
#define ERIC_GLOBAL_UNGUELTIGER_PARAMETER 610001222
#define ERIC_GLOBAL_IDNUMMER_LAENGE_UNGUELTIG 610001520
#define ERIC_GLOBAL_IDNUMMER_NICHT_NUMERISCH 610001521
#define ERIC_GLOBAL_IDNUMMER_NICHT_GENAU_EINE_ZIFFER_DOPPELT 610001522
#define ERIC_GLOBAL_IDNUMMER_ERSTE_ZIFFER_UNGUELTIG 610001523
#define ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG 610001524
#define ERIC_TRANSFER_ERR_XML_THEADER 610101210
#define ERIC_TRANSFER_ERR_PARAM 610101251
#define ERIC_TRANSFER_ERR_DATENTEILNOTFOUND 610101252
#define ERIC_TRANSFER_ERR_XMLTAG_NICHT_GEFUNDEN 610101295
#define ERIC_CRYPT_E_INVALID_HANDLE 610201101
#define ERIC_CRYPT_E_PSE_PATH 610201105
#define ERIC_CRYPT_E_PIN_WRONG 610201106
#define ERIC_CRYPT_E_DECRYPT 610201125
#define ERIC_CRYPT_E_P11_SLOT_EMPTY 610201126
#define ERIC_CRYPT_PIN_BENOETIGT 610201205
#define ERIC_CRYPT_ZERTIFIKATSDATEI_EXISTIERT_BEREITS 610201210
#define ERIC_IO_PARSE_FEHLER 610301006
#define ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER 610301200

/* eric_bearbeitung_flag: the callers only send */
#define ERIC_SENDE 4

/* PIN status reported by EricGetPinStatus */
#define PIN_STATUS_OK 0
#define PIN_STATUS_FEHLVERSUCH 2

#define NS_ELSTER "http://www.elster.de/elsterxml/schema/v11"
#define NS_VERSION "http://www.elster.de/EricXML/1.0/EricVersion"
#define STELLVERTRETER_VERSION "1.0.0"

static const struct { int code; const char *text; } fehlertexte[] = {
    { ERIC_OK, "Aufruf war erfolgreich" },
    { ERIC_GLOBAL_PRUEF_FEHLER, "Pruefungen ergaben Fehler" },
    { ERIC_GLOBAL_FEHLERMELDUNG_NICHT_VORHANDEN, "Textbaustein fuer weitere Fehlermeldung nicht gefunden" },
    { ERIC_GLOBAL_DATEI_NICHT_GEFUNDEN, "Datei nicht gefunden bzw. Fehler beim Zugriff auf Datei" },
    { ERIC_GLOBAL_STEUERNUMMER_UNGUELTIG, "Steuer- bzw. Versicherungsnummer ist ungueltig" },
    { ERIC_GLOBAL_ILLEGAL_STATE, "Ungültiger Programmzustand; die Funktion kann nicht zu diesem Zeitpunkt aufgerufen werden" },
    { ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR, "Es wurde ein ungültiger Steuerparameter verwendet" },
    { ERIC_GLOBAL_VERSCHLUESSELUNGS_PARAMETER_NICHT_ANGEGEBEN, "Es wurden keine Ver- und Entschlüsselungsparameter angegeben" },
    { ERIC_GLOBAL_UNGUELTIGER_PARAMETER, "Der übergebene Parameter ist ungültig" },
    { ERIC_GLOBAL_IDNUMMER_LAENGE_UNGUELTIG, "Die ID-Nummer hat eine ungültige Länge" },
    { ERIC_GLOBAL_IDNUMMER_NICHT_NUMERISCH, "Die ID-Nummer ist nicht numerisch" },
    { ERIC_GLOBAL_IDNUMMER_NICHT_GENAU_EINE_ZIFFER_DOPPELT, "In den ersten 10 Stellen der ID-Nummer kommt nicht genau eine Ziffer mehrfach vor" },
    { ERIC_GLOBAL_IDNUMMER_ERSTE_ZIFFER_UNGUELTIG, "Die erste Ziffer der ID-Nummer ist keine gültige Ziffer" },
    { ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG, "Die Prüfziffer der ID-Nummer ist ungültig" },
    { ERIC_TRANSFER_ERR_XML_THEADER, "Fehler bei der TransferHeader-XML-Generierung" },
    { ERIC_TRANSFER_ERR_PARAM, "Ungültiger Aufrufparameter" },
    { ERIC_TRANSFER_ERR_DATENTEILNOTFOUND, "Eingegebener XML-String enthält keinen gültigen Datenteil der Datenlieferung" },
    { ERIC_TRANSFER_ERR_XMLTAG_NICHT_GEFUNDEN, "Ein benötigtes XML-Tag konnte nicht in den Nutzdaten gefunden werden." },
    { ERIC_CRYPT_E_INVALID_HANDLE, "Ungültiges SessionHandle" },
    { ERIC_CRYPT_E_PSE_PATH, "Pfad bzw. Inhalt falsch" },
    { ERIC_CRYPT_E_PIN_WRONG, "Falsche PIN eingegeben" },
    { ERIC_CRYPT_E_DECRYPT, "Es ist ein Fehler bei Entschlüsselung des Dokumentes aufgetreten." },
    { ERIC_CRYPT_E_P11_SLOT_EMPTY, "Es konnte kein Token in den angegebenen Slots gefunden werden." },
    { ERIC_CRYPT_PIN_BENOETIGT, "Die PIN zum entsperren des Zertifikates wird benötigt" },
    { ERIC_CRYPT_ZERTIFIKATSDATEI_EXISTIERT_BEREITS, "In dem Zertifikatspfad befindet sich schon eine Datei mit dem Namen." },
    { ERIC_IO_PARSE_FEHLER, "Übergebene Nutzdaten-Datei konnte nicht gelesen werden." },
    { ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER, "Die übergebenen Nutzdaten sind fehlerhaft." },
};

/* ------------------------------------------------------------------ growing text buffer */

typedef struct { char *s; size_t n, cap; } puffer;

static void p_add_n(puffer *p, const char *s, size_t n)
{
    if (p->n + n + 1 > p->cap) {
        size_t cap = p->cap ? p->cap : 256;
        while (p->n + n + 1 > cap) cap *= 2;
        p->s = realloc(p->s, cap);
        p->cap = cap;
    }
    memcpy(p->s + p->n, s, n);
    p->n += n;
    p->s[p->n] = 0;
}
static void p_add(puffer *p, const char *s) { if (s) p_add_n(p, s, strlen(s)); }
static void p_printf(puffer *p, const char *fmt, ...)
{
    char tmp[1024];
    va_list ap;
    va_start(ap, fmt);
    int n = vsnprintf(tmp, sizeof tmp, fmt, ap);
    va_end(ap);
    if (n >= (int)sizeof tmp) n = sizeof tmp - 1;
    if (n > 0) p_add_n(p, tmp, (size_t)n);
}
/* Text escaped for XML element content and attribute values. */
static void p_esc(puffer *p, const char *s)
{
    for (; s && *s; s++) {
        switch (*s) {
        case '<': p_add(p, "&lt;"); break;
        case '>': p_add(p, "&gt;"); break;
        case '&': p_add(p, "&amp;"); break;
        case '"': p_add(p, "&quot;"); break;
        default: p_add_n(p, s, 1);
        }
    }
}
static void p_elem(puffer *p, const char *name, const char *wert)
{
    p_printf(p, "<%s>", name);
    p_esc(p, wert);
    p_printf(p, "</%s>\n", name);
}
/* Hands the buffer's text to the caller (freed with EricFreeString). */
static char *p_fertig(puffer *p)
{
    if (!p->s) { p->s = malloc(1); p->s[0] = 0; }
    return p->s;
}
static void ausgabe(char **ziel, char *text)
{
    if (ziel) *ziel = text; else free(text);
}
static char *kopie(const char *s)
{
    if (!s) s = "";
    size_t n = strlen(s);
    char *r = malloc(n + 1);
    memcpy(r, s, n + 1);
    return r;
}
static int leer(const char *s) { return s == NULL || *s == 0; }

/* ------------------------------------------------------------------ SHA-256 */

typedef struct { uint32_t h[8]; unsigned char blk[64]; size_t blen; uint64_t len; } sha256;

static const uint32_t sha_k[64] = {
    0x428a2f98,0x71374491,0xb5c0fbcf,0xe9b5dba5,0x3956c25b,0x59f111f1,0x923f82a4,0xab1c5ed5,
    0xd807aa98,0x12835b01,0x243185be,0x550c7dc3,0x72be5d74,0x80deb1fe,0x9bdc06a7,0xc19bf174,
    0xe49b69c1,0xefbe4786,0x0fc19dc6,0x240ca1cc,0x2de92c6f,0x4a7484aa,0x5cb0a9dc,0x76f988da,
    0x983e5152,0xa831c66d,0xb00327c8,0xbf597fc7,0xc6e00bf3,0xd5a79147,0x06ca6351,0x14292967,
    0x27b70a85,0x2e1b2138,0x4d2c6dfc,0x53380d13,0x650a7354,0x766a0abb,0x81c2c92e,0x92722c85,
    0xa2bfe8a1,0xa81a664b,0xc24b8b70,0xc76c51a3,0xd192e819,0xd6990624,0xf40e3585,0x106aa070,
    0x19a4c116,0x1e376c08,0x2748774c,0x34b0bcb5,0x391c0cb3,0x4ed8aa4a,0x5b9cca4f,0x682e6ff3,
    0x748f82ee,0x78a5636f,0x84c87814,0x8cc70208,0x90befffa,0xa4506ceb,0xbef9a3f7,0xc67178f2 };

#define ROR(x, n) (((x) >> (n)) | ((x) << (32 - (n))))

static void sha_block(sha256 *c, const unsigned char *b)
{
    uint32_t w[64], a, bb, cc, d, e, f, g, h;
    for (int i = 0; i < 16; i++)
        w[i] = (uint32_t)b[4*i] << 24 | (uint32_t)b[4*i+1] << 16 | (uint32_t)b[4*i+2] << 8 | b[4*i+3];
    for (int i = 16; i < 64; i++) {
        uint32_t s0 = ROR(w[i-15], 7) ^ ROR(w[i-15], 18) ^ (w[i-15] >> 3);
        uint32_t s1 = ROR(w[i-2], 17) ^ ROR(w[i-2], 19) ^ (w[i-2] >> 10);
        w[i] = w[i-16] + s0 + w[i-7] + s1;
    }
    a = c->h[0]; bb = c->h[1]; cc = c->h[2]; d = c->h[3]; e = c->h[4]; f = c->h[5]; g = c->h[6]; h = c->h[7];
    for (int i = 0; i < 64; i++) {
        uint32_t t1 = h + (ROR(e, 6) ^ ROR(e, 11) ^ ROR(e, 25)) + ((e & f) ^ (~e & g)) + sha_k[i] + w[i];
        uint32_t t2 = (ROR(a, 2) ^ ROR(a, 13) ^ ROR(a, 22)) + ((a & bb) ^ (a & cc) ^ (bb & cc));
        h = g; g = f; f = e; e = d + t1; d = cc; cc = bb; bb = a; a = t1 + t2;
    }
    c->h[0] += a; c->h[1] += bb; c->h[2] += cc; c->h[3] += d; c->h[4] += e; c->h[5] += f; c->h[6] += g; c->h[7] += h;
}
static void sha_init(sha256 *c)
{
    static const uint32_t h0[8] = { 0x6a09e667,0xbb67ae85,0x3c6ef372,0xa54ff53a,0x510e527f,0x9b05688c,0x1f83d9ab,0x5be0cd19 };
    memcpy(c->h, h0, sizeof h0);
    c->blen = 0; c->len = 0;
}
static void sha_update(sha256 *c, const void *data, size_t n)
{
    const unsigned char *p = data;
    c->len += n;
    while (n--) {
        c->blk[c->blen++] = *p++;
        if (c->blen == 64) { sha_block(c, c->blk); c->blen = 0; }
    }
}
static void sha_final(sha256 *c, unsigned char out[32])
{
    uint64_t bits = c->len * 8;
    unsigned char pad = 0x80, zero = 0, lenb[8];
    sha_update(c, &pad, 1);
    while (c->blen != 56) sha_update(c, &zero, 1);
    for (int i = 0; i < 8; i++) lenb[i] = (unsigned char)(bits >> (56 - 8 * i));
    sha_update(c, lenb, 8);
    for (int i = 0; i < 8; i++) {
        out[4*i] = c->h[i] >> 24; out[4*i+1] = c->h[i] >> 16; out[4*i+2] = c->h[i] >> 8; out[4*i+3] = c->h[i];
    }
}
/* SHA-256 over up to three pieces (a NULL piece is skipped). */
static void hash3(const void *a, size_t na, const void *b, size_t nb, const void *c, size_t nc, unsigned char out[32])
{
    sha256 s;
    sha_init(&s);
    if (a) sha_update(&s, a, na);
    if (b) sha_update(&s, b, nb);
    if (c) sha_update(&s, c, nc);
    sha_final(&s, out);
}

/* ------------------------------------------------------------------ hex and base64 */

static void hex(const unsigned char *b, size_t n, char *out)
{
    static const char z[] = "0123456789abcdef";
    for (size_t i = 0; i < n; i++) { out[2*i] = z[b[i] >> 4]; out[2*i+1] = z[b[i] & 15]; }
    out[2*n] = 0;
}
static int unhex(const char *s, unsigned char *out, size_t n)
{
    if (!s || strlen(s) != 2 * n) return 0;
    for (size_t i = 0; i < n; i++) {
        unsigned v = 0;
        for (int k = 0; k < 2; k++) {
            char ch = s[2*i+k];
            v <<= 4;
            if (ch >= '0' && ch <= '9') v |= ch - '0';
            else if (ch >= 'a' && ch <= 'f') v |= ch - 'a' + 10;
            else return 0;
        }
        out[i] = (unsigned char)v;
    }
    return 1;
}
static const char b64z[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
static char *base64(const unsigned char *b, size_t n)
{
    puffer p = {0};
    for (size_t i = 0; i < n; i += 3) {
        uint32_t v = (uint32_t)b[i] << 16 | (i + 1 < n ? (uint32_t)b[i+1] << 8 : 0) | (i + 2 < n ? b[i+2] : 0);
        char q[4] = { b64z[v >> 18 & 63], b64z[v >> 12 & 63], i + 1 < n ? b64z[v >> 6 & 63] : '=', i + 2 < n ? b64z[v & 63] : '=' };
        p_add_n(&p, q, 4);
    }
    return p_fertig(&p);
}
/* Decodes base64, ignoring white space; returns NULL on a character outside the alphabet. */
static unsigned char *unbase64(const char *s, size_t *n)
{
    size_t len = strlen(s), k = 0;
    unsigned char *out = malloc(len / 4 * 3 + 3);
    uint32_t v = 0;
    int bits = 0;
    for (; *s; s++) {
        if (*s == ' ' || *s == '\n' || *s == '\r' || *s == '\t') continue;
        if (*s == '=') break;
        const char *pos = strchr(b64z, *s);
        if (!pos) { free(out); return NULL; }
        v = v << 6 | (uint32_t)(pos - b64z);
        bits += 6;
        if (bits >= 8) { bits -= 8; out[k++] = (unsigned char)(v >> bits); }
    }
    *n = k;
    return out;
}

/* ------------------------------------------------------------------ small XML reader */

typedef struct attr { char *name, *wert; struct attr *next; } attr;

typedef struct knoten {
    char *name;          /* as written, with prefix */
    const char *lokal;   /* name without prefix */
    char *ns;            /* namespace URI ("" for none) */
    attr *attrs;
    struct knoten *eltern, *erstes, *letztes, *next;
    puffer text;         /* the element's own text */
    int zeile, spalte;
} knoten;

typedef struct {
    const char *s;
    size_t i, n;
    int zeile;
    size_t zeilenanfang;
    char fehler[512];
    int fehlerzeile, fehlerspalte;
} leser;

static void knoten_frei(knoten *k)
{
    while (k) {
        knoten *next = k->next;
        knoten_frei(k->erstes);
        for (attr *a = k->attrs; a; ) { attr *n = a->next; free(a->name); free(a->wert); free(a); a = n; }
        free(k->name); free(k->ns); free(k->text.s);
        free(k);
        k = next;
    }
}

static int l_ende(leser *l) { return l->i >= l->n; }
static char l_zeichen(leser *l) { return l_ende(l) ? 0 : l->s[l->i]; }
static int l_ist(leser *l, const char *t) { return strncmp(l->s + l->i, t, strlen(t)) == 0; }
static void l_weiter(leser *l)
{
    if (l_ende(l)) return;
    if (l->s[l->i] == '\n') { l->zeile++; l->zeilenanfang = l->i + 1; }
    l->i++;
}
static void l_weiter_n(leser *l, size_t n) { while (n--) l_weiter(l); }
static int l_spalte(leser *l) { return (int)(l->i - l->zeilenanfang) + 1; }
static void l_leer(leser *l) { while (!l_ende(l) && strchr(" \t\r\n", l_zeichen(l))) l_weiter(l); }
static int l_fehler(leser *l, const char *fmt, ...)
{
    if (l->fehler[0]) return 0;
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(l->fehler, sizeof l->fehler, fmt, ap);
    va_end(ap);
    l->fehlerzeile = l->zeile;
    l->fehlerspalte = l_spalte(l);
    return 0;
}
static int namenszeichen(char c, int erstes)
{
    unsigned char u = (unsigned char)c;
    if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_' || c == ':' || u >= 0x80) return 1;
    return !erstes && ((c >= '0' && c <= '9') || c == '-' || c == '.');
}
static char *l_name(leser *l)
{
    size_t start = l->i;
    if (!namenszeichen(l_zeichen(l), 1)) { l_fehler(l, "Name erwartet statt '%c'", l_zeichen(l) ? l_zeichen(l) : ' '); return NULL; }
    while (!l_ende(l) && namenszeichen(l_zeichen(l), 0)) l_weiter(l);
    char *r = malloc(l->i - start + 1);
    memcpy(r, l->s + start, l->i - start);
    r[l->i - start] = 0;
    return r;
}
/* Reads an entity reference at '&' and appends its character. */
static int l_entitaet(leser *l, puffer *p)
{
    size_t start = l->i;
    while (!l_ende(l) && l_zeichen(l) != ';' && l->i - start < 12) l_weiter(l);
    if (l_zeichen(l) != ';') return l_fehler(l, "Unvollstaendige Zeichenreferenz");
    size_t len = l->i - start - 1;
    const char *e = l->s + start + 1;
    l_weiter(l);
    if (len == 2 && !strncmp(e, "lt", 2)) p_add(p, "<");
    else if (len == 2 && !strncmp(e, "gt", 2)) p_add(p, ">");
    else if (len == 3 && !strncmp(e, "amp", 3)) p_add(p, "&");
    else if (len == 4 && !strncmp(e, "quot", 4)) p_add(p, "\"");
    else if (len == 4 && !strncmp(e, "apos", 4)) p_add(p, "'");
    else {
        l->i = start;
        return l_fehler(l, "Unbekannte Entitaet '&%.*s;'", (int)len, e);
    }
    return 1;
}
static int l_ueberspringe_bis(leser *l, const char *ende, const char *was)
{
    while (!l_ende(l) && !l_ist(l, ende)) l_weiter(l);
    if (l_ende(l)) return l_fehler(l, "%s nicht abgeschlossen", was);
    l_weiter_n(l, strlen(ende));
    return 1;
}
static const char *attr_wert(knoten *k, const char *name)
{
    for (attr *a = k->attrs; a; a = a->next) {
        const char *lokal = strchr(a->name, ':');
        lokal = lokal ? lokal + 1 : a->name;
        if (!strcmp(a->name, name) || (strncmp(a->name, "xmlns", 5) && !strcmp(lokal, name))) return a->wert;
    }
    return NULL;
}
/* Namespace URI bound to a prefix (NULL prefix: the default namespace) at element k. */
static const char *ns_suche(knoten *k, const char *praefix, size_t plen)
{
    for (; k; k = k->eltern) {
        for (attr *a = k->attrs; a; a = a->next) {
            if (praefix == NULL && !strcmp(a->name, "xmlns")) return a->wert;
            if (praefix && !strncmp(a->name, "xmlns:", 6) && strlen(a->name + 6) == plen && !strncmp(a->name + 6, praefix, plen)) return a->wert;
        }
    }
    return praefix == NULL ? "" : NULL;
}

static knoten *l_element(leser *l, knoten *eltern);

static int l_inhalt(leser *l, knoten *k)
{
    for (;;) {
        if (l_ende(l)) return l_fehler(l, "Unerwartetes Dokumentende: Element '%s' (Zeile %d) ist nicht geschlossen", k->name, k->zeile);
        if (l_ist(l, "</")) {
            int z = l->zeile, s = l_spalte(l);
            l_weiter_n(l, 2);
            char *name = l_name(l);
            if (!name) return 0;
            if (strcmp(name, k->name)) {
                l->fehlerzeile = 0;
                l_fehler(l, "End-Tag '%s' passt nicht zum Start-Tag '%s' aus Zeile %d", name, k->name, k->zeile);
                l->fehlerzeile = z; l->fehlerspalte = s;
                free(name);
                return 0;
            }
            free(name);
            l_leer(l);
            if (l_zeichen(l) != '>') return l_fehler(l, "'>' erwartet");
            l_weiter(l);
            return 1;
        }
        if (l_ist(l, "<!--")) { if (!l_ueberspringe_bis(l, "-->", "Kommentar")) return 0; continue; }
        if (l_ist(l, "<?")) { if (!l_ueberspringe_bis(l, "?>", "Verarbeitungsanweisung")) return 0; continue; }
        if (l_zeichen(l) == '<') {
            knoten *kind = l_element(l, k);
            if (!kind) return 0;
            if (k->letztes) k->letztes->next = kind; else k->erstes = kind;
            k->letztes = kind;
            continue;
        }
        if (l_zeichen(l) == '&') { if (!l_entitaet(l, &k->text)) return 0; continue; }
        p_add_n(&k->text, l->s + l->i, 1);
        l_weiter(l);
    }
}

static knoten *l_element(leser *l, knoten *eltern)
{
    knoten *k = calloc(1, sizeof *k);
    k->eltern = eltern;
    k->zeile = l->zeile;
    k->spalte = l_spalte(l);
    l_weiter(l); /* '<' */
    k->name = l_name(l);
    if (!k->name) { knoten_frei(k); return NULL; }
    attr **ende = &k->attrs;
    for (;;) {
        size_t vorher = l->i;
        l_leer(l);
        if (l_zeichen(l) == '>' || l_ist(l, "/>")) break;
        if (l_ende(l)) { l_fehler(l, "Unerwartetes Dokumentende im Start-Tag '%s'", k->name); knoten_frei(k); return NULL; }
        if (l->i == vorher) { l_fehler(l, "Leerzeichen vor Attribut erwartet im Start-Tag '%s'", k->name); knoten_frei(k); return NULL; }
        char *name = l_name(l);
        if (!name) { knoten_frei(k); return NULL; }
        l_leer(l);
        if (l_zeichen(l) != '=') { l_fehler(l, "'=' nach Attribut '%s' erwartet", name); free(name); knoten_frei(k); return NULL; }
        l_weiter(l);
        l_leer(l);
        char q = l_zeichen(l);
        if (q != '"' && q != '\'') { l_fehler(l, "Attributwert von '%s' muss in Anfuehrungszeichen stehen", name); free(name); knoten_frei(k); return NULL; }
        l_weiter(l);
        puffer wert = {0};
        while (!l_ende(l) && l_zeichen(l) != q) {
            if (l_zeichen(l) == '<') { l_fehler(l, "'<' im Attributwert von '%s'", name); break; }
            if (l_zeichen(l) == '&') { if (!l_entitaet(l, &wert)) break; continue; }
            p_add_n(&wert, l->s + l->i, 1);
            l_weiter(l);
        }
        if (l->fehler[0] || l_ende(l)) {
            l_fehler(l, "Attributwert von '%s' nicht abgeschlossen", name);
            free(name); free(wert.s); knoten_frei(k); return NULL;
        }
        l_weiter(l);
        attr *a = calloc(1, sizeof *a);
        a->name = name;
        a->wert = wert.s ? wert.s : kopie("");
        *ende = a;
        ende = &a->next;
    }
    const char *doppelpunkt = strchr(k->name, ':');
    k->lokal = doppelpunkt ? doppelpunkt + 1 : k->name;
    const char *ns = doppelpunkt ? ns_suche(k, k->name, (size_t)(doppelpunkt - k->name)) : ns_suche(k, NULL, 0);
    k->ns = kopie(ns);
    if (l_ist(l, "/>")) { l_weiter_n(l, 2); return k; }
    l_weiter(l);
    if (!l_inhalt(l, k)) { knoten_frei(k); return NULL; }
    return k;
}

/* Parses a whole document. On a fault returns NULL with message, line and column in l. */
static knoten *xml_lesen(const char *text, leser *l)
{
    memset(l, 0, sizeof *l);
    l->s = text ? text : "";
    l->n = strlen(l->s);
    l->zeile = 1;
    if (l_ist(l, "\xEF\xBB\xBF")) { l->i = 3; l->zeilenanfang = 3; }
    knoten *wurzel = NULL;
    for (;;) {
        l_leer(l);
        if (l_ende(l)) break;
        if (l_ist(l, "<?")) { if (!l_ueberspringe_bis(l, "?>", "Verarbeitungsanweisung")) break; continue; }
        if (l_ist(l, "<!--")) { if (!l_ueberspringe_bis(l, "-->", "Kommentar")) break; continue; }
        if (l_zeichen(l) != '<') { l_fehler(l, wurzel ? "Text nach dem Wurzelelement" : "Text vor dem Wurzelelement"); break; }
        if (wurzel) { l_fehler(l, "Mehr als ein Wurzelelement"); break; }
        wurzel = l_element(l, NULL);
        if (!wurzel) break;
    }
    if (!l->fehler[0] && !wurzel) l_fehler(l, "Kein Wurzelelement gefunden");
    if (l->fehler[0]) { knoten_frei(wurzel); return NULL; }
    return wurzel;
}

/* First child element with this local name. */
static knoten *kind(knoten *k, const char *lokal)
{
    for (knoten *c = k ? k->erstes : NULL; c; c = c->next) if (!strcmp(c->lokal, lokal)) return c;
    return NULL;
}
/* First element with this local name in document order, k included. */
static knoten *finde(knoten *k, const char *lokal)
{
    if (!k) return NULL;
    if (!strcmp(k->lokal, lokal)) return k;
    for (knoten *c = k->erstes; c; c = c->next) { knoten *r = finde(c, lokal); if (r) return r; }
    return NULL;
}
static int anzahl_kinder(knoten *k)
{
    int n = 0;
    for (knoten *c = k ? k->erstes : NULL; c; c = c->next) n++;
    return n;
}
/* The element's text without surrounding white space (a new string). */
static char *text_von(knoten *k)
{
    const char *s = k && k->text.s ? k->text.s : "";
    while (*s && strchr(" \t\r\n", *s)) s++;
    size_t n = strlen(s);
    while (n && strchr(" \t\r\n", s[n-1])) n--;
    char *r = malloc(n + 1);
    memcpy(r, s, n);
    r[n] = 0;
    return r;
}
/* A value given either as attribute or as child element (the request classes may use either). */
static char *wert_von(knoten *k, const char *name)
{
    const char *a = k ? attr_wert(k, name) : NULL;
    if (a) return kopie(a);
    knoten *c = kind(k, name);
    return c ? text_von(c) : NULL;
}

/* ------------------------------------------------------------------ files and state */

static int initialisiert = 0;
static char *log_pfad = NULL;

#define MAX_HANDLES 32
static char *handles[MAX_HANDLES]; /* key file per certificate handle (handle = index + 1) */

static char *pfad_verbinden(const char *a, const char *b)
{
    puffer p = {0};
    p_add(&p, a);
    if (p.n && p.s[p.n-1] != '/') p_add(&p, "/");
    p_add(&p, b);
    return p_fertig(&p);
}
static int ist_verzeichnis(const char *pfad)
{
    struct stat st;
    return stat(pfad, &st) == 0 && S_ISDIR(st.st_mode);
}
static int ist_datei(const char *pfad)
{
    struct stat st;
    return stat(pfad, &st) == 0 && S_ISREG(st.st_mode);
}
/* Creates a folder and the folders above it. */
static int verzeichnis_anlegen(const char *pfad)
{
    char *p = kopie(pfad);
    for (char *s = p + 1; *s; s++) {
        if (*s == '/') { *s = 0; mkdir(p, 0777); *s = '/'; }
    }
    int ok = mkdir(p, 0777) == 0 || errno == EEXIST;
    free(p);
    return ok && ist_verzeichnis(pfad);
}
static char *datei_lesen(const char *pfad)
{
    FILE *f = fopen(pfad, "rb");
    if (!f) return NULL;
    puffer p = {0};
    char buf[4096];
    size_t n;
    while ((n = fread(buf, 1, sizeof buf, f)) > 0) p_add_n(&p, buf, n);
    fclose(f);
    return p_fertig(&p);
}
static int datei_schreiben(const char *pfad, const char *text)
{
    FILE *f = fopen(pfad, "wb");
    if (!f) return 0;
    size_t n = strlen(text);
    int ok = fwrite(text, 1, n, f) == n;
    return fclose(f) == 0 && ok;
}
static void jetzt(const char *format, char *out, size_t n)
{
    time_t t = time(NULL);
    struct tm tm;
    localtime_r(&t, &tm);
    strftime(out, n, format, &tm);
}
static void zufall(unsigned char *b, size_t n)
{
    FILE *f = fopen("/dev/urandom", "rb");
    size_t k = f ? fread(b, 1, n, f) : 0;
    if (f) fclose(f);
    for (; k < n; k++) b[k] = (unsigned char)(rand() ^ time(NULL) >> (k % 8));
}

/* Simple "key=value" lines, as kept in the key file and in the server's records. */
typedef struct { char *schluessel[24]; char *wert[24]; int n; } eintraege;

static void eintraege_frei(eintraege *e)
{
    for (int i = 0; i < e->n; i++) { free(e->schluessel[i]); free(e->wert[i]); }
    e->n = 0;
}
static int eintraege_lesen(const char *pfad, eintraege *e)
{
    memset(e, 0, sizeof *e);
    char *text = datei_lesen(pfad);
    if (!text) return 0;
    for (char *zeile = strtok(text, "\n"); zeile && e->n < 24; zeile = strtok(NULL, "\n")) {
        char *gleich = strchr(zeile, '=');
        if (zeile[0] == '#' || !gleich) continue;
        *gleich = 0;
        e->schluessel[e->n] = kopie(zeile);
        e->wert[e->n] = kopie(gleich + 1);
        e->n++;
    }
    free(text);
    return 1;
}
static const char *eintrag(eintraege *e, const char *schluessel)
{
    for (int i = 0; i < e->n; i++) if (!strcmp(e->schluessel[i], schluessel)) return e->wert[i];
    return "";
}
static void eintrag_setzen(eintraege *e, const char *schluessel, const char *wert)
{
    char *w = kopie(wert);
    for (char *s = w; *s; s++) if (*s == '\n' || *s == '\r') *s = ' ';
    for (int i = 0; i < e->n; i++)
        if (!strcmp(e->schluessel[i], schluessel)) { free(e->wert[i]); e->wert[i] = w; return; }
    if (e->n == 24) { free(w); return; }
    e->schluessel[e->n] = kopie(schluessel);
    e->wert[e->n++] = w;
}
static int eintraege_schreiben(const char *pfad, eintraege *e, const char *kopfzeile)
{
    puffer p = {0};
    p_printf(&p, "# %s\n", kopfzeile);
    for (int i = 0; i < e->n; i++) p_printf(&p, "%s=%s\n", e->schluessel[i], e->wert[i]);
    int ok = datei_schreiben(pfad, p_fertig(&p));
    free(p.s);
    return ok;
}

/* ------------------------------------------------------------------ key file ("certificate") */

#define SCHLUESSELDATEI_NAME "schluessel.pse"

/* The key file lives at the path itself, or inside it when the path is a folder. */
static char *schluesseldatei(const char *pfad)
{
    return ist_verzeichnis(pfad) ? pfad_verbinden(pfad, SCHLUESSELDATEI_NAME) : kopie(pfad);
}
static void pin_pruefwert(const unsigned char salz[16], const char *pin, char out[65])
{
    unsigned char h[32];
    hash3("pin", 3, salz, 16, pin, strlen(pin), h);
    hex(h, 32, out);
}
static void pin_maske(const unsigned char salz[16], const char *pin, unsigned char out[32])
{
    hash3("schluessel", 10, salz, 16, pin, strlen(pin), out);
}
/* Public key of a secret: base64 of a hash of it. */
static char *oeffentlicher_schluessel(const unsigned char geheim[32])
{
    unsigned char h[32];
    hash3("oeffentlich", 11, geheim, 32, NULL, 0, h);
    return base64(h, 32);
}
static int handle_datei(uint32_t handle, const char **datei)
{
    if (handle < 1 || handle > MAX_HANDLES || !handles[handle-1]) return ERIC_CRYPT_E_INVALID_HANDLE;
    *datei = handles[handle-1];
    return ERIC_OK;
}
/* Checks the PIN against the key file and, if right, gives the secret. A key file has no retry
   counter: a wrong PIN is refused each time and only noted in the file for EricGetPinStatus. */
static int pin_pruefen(const char *datei, const char *pin, unsigned char geheim[32])
{
    eintraege e;
    unsigned char salz[16], verdeckt[32], maske[32];
    if (!eintraege_lesen(datei, &e)) return ERIC_CRYPT_E_PSE_PATH;
    int rc = ERIC_OK;
    char pruef[65];
    if (!unhex(eintrag(&e, "salz"), salz, 16) || !unhex(eintrag(&e, "schluessel"), verdeckt, 32)) rc = ERIC_CRYPT_E_PSE_PATH;
    else if (leer(pin)) rc = ERIC_CRYPT_PIN_BENOETIGT;
    else {
        pin_pruefwert(salz, pin, pruef);
        int falsch = strcmp(pruef, eintrag(&e, "pinpruefwert")) != 0;
        if (falsch != !strcmp(eintrag(&e, "fehlversuch"), "1")) {
            eintrag_setzen(&e, "fehlversuch", falsch ? "1" : "0");
            eintraege_schreiben(datei, &e, "Schluesseldatei (PIN-geschuetzt)");
        }
        if (falsch) rc = ERIC_CRYPT_E_PIN_WRONG;
        else {
            pin_maske(salz, pin, maske);
            for (int i = 0; i < 32; i++) geheim[i] = verdeckt[i] ^ maske[i];
        }
    }
    eintraege_frei(&e);
    return rc;
}

/* Data packet: base64 of (8 check bytes + text) XOR a SHA-256 key stream of the public key. */
static void schluesselstrom(const char *schluessel, unsigned char *b, size_t n)
{
    unsigned char block[32];
    for (size_t i = 0; i < n; i++) {
        if (i % 32 == 0) {
            unsigned char zaehler[4] = { (unsigned char)(i / 32 >> 24), (unsigned char)(i / 32 >> 16), (unsigned char)(i / 32 >> 8), (unsigned char)(i / 32) };
            hash3(schluessel, strlen(schluessel), zaehler, 4, NULL, 0, block);
        }
        b[i] ^= block[i % 32];
    }
}
static char *datenpaket_packen(const char *schluessel, const char *text)
{
    size_t n = strlen(text);
    unsigned char *b = malloc(n + 8), h[32];
    hash3(text, n, NULL, 0, NULL, 0, h);
    memcpy(b, h, 8);
    memcpy(b + 8, text, n);
    schluesselstrom(schluessel, b, n + 8);
    char *r = base64(b, n + 8);
    free(b);
    return r;
}
static char *datenpaket_entpacken(const char *schluessel, const char *paket)
{
    size_t n;
    unsigned char *b = unbase64(paket, &n), h[32];
    if (!b || n < 8) { free(b); return NULL; }
    schluesselstrom(schluessel, b, n);
    hash3(b + 8, n - 8, NULL, 0, NULL, 0, h);
    if (memcmp(h, b, 8)) { free(b); return NULL; }
    char *text = malloc(n - 8 + 1);
    memcpy(text, b + 8, n - 8);
    text[n - 8] = 0;
    free(b);
    return text;
}

/* ------------------------------------------------------------------ tax offices and numbers */

/* Leading digits of the 13-digit tax number per state. */
static const struct { const char *praefix; const char *land; } laender[] = {
    { "10", "Saarland" }, { "11", "Berlin" }, { "21", "Schleswig-Holstein" }, { "22", "Hamburg" },
    { "23", "Niedersachsen" }, { "24", "Bremen" }, { "26", "Hessen" }, { "27", "Rheinland-Pfalz" },
    { "28", "Baden-Württemberg" }, { "30", "Brandenburg" }, { "31", "Sachsen-Anhalt" }, { "32", "Sachsen" },
    { "40", "Mecklenburg-Vorpommern" }, { "41", "Thüringen" }, { "5", "Nordrhein-Westfalen" }, { "9", "Bayern" },
};

/* The small table of tax offices this stand-in holds (sample data). */
static const struct {
    const char *land, *bufa, *name, *strasse, *plz, *ort, *telefon;
} finanzaemter[] = {
    { "26", "2601", "Finanzamt Musterstadt", "Am Markt 1", "60311", "Frankfurt am Main", "069 1234-0" },
    { "26", "2602", "Finanzamt Beispielhausen", "Bahnhofstraße 5", "65185", "Wiesbaden", "0611 5678-0" },
    { "28", "2801", "Finanzamt Musterhausen", "Schlossplatz 3", "70173", "Stuttgart", "0711 1111-0" },
    { "9",  "9101", "Finanzamt Beispielstadt", "Ludwigstraße 7", "80539", "München", "089 2222-0" },
};
#define ANZAHL_FINANZAEMTER (sizeof finanzaemter / sizeof finanzaemter[0])

static int nur_ziffern(const char *s)
{
    if (leer(s)) return 0;
    for (; *s; s++) if (*s < '0' || *s > '9') return 0;
    return 1;
}
static const char *land_von(const char *nummer)
{
    for (size_t i = 0; i < sizeof laender / sizeof laender[0]; i++)
        if (!strncmp(nummer, laender[i].praefix, strlen(laender[i].praefix))) return laender[i].praefix;
    return NULL;
}

/* ------------------------------------------------------------------ structures shared with the wrapper */

typedef struct {
    uint32_t version;
    uint32_t zertifikatHandle;
    const char *pin;
    const char *abrufCode;
} verschluesselungs_parameter;

typedef struct {
    uint32_t version;
    const char *name;
    const char *land;
    const char *ort;
    const char *organisation;
    const char *email;
} zertifikat_parameter;

/* Field order and sizes as the wrapper's struct Finanzamtsdaten. */
typedef struct {
    char BUFA_NR[5], Finanzamtsname[31], Ergaenzung_FAName[31], Strasse[31], PLZ[6], Ort[25], Telefon[21], FAX[21],
        PLZ_Grosskunden[6], PLZ_Postfach[6], Postfach_Nr[11], BLZ_1[9], Kontonummer_1[16], Bankbezeichnung_1[31],
        IBAN_1[23], BIC_1[12], Kontoinhaber_1_BUFA_NR[5], BLZ_oertlich[9], Kontonummer_oertlich[16],
        Bankbezeichnung_oertlich[31], IBAN_oertlich[23], BIC_oertlich[12], Kontoinhaber_oertlich_BUFA_NR[5],
        Oeffnungszeiten[101], EMail_Adresse[71], URL[71], Bemerkung[181], Hauptstelle_BUFA_NR[5], Hauptstelle_Aussenstellen[61];
} finanzamtsdaten;

#define FELD(ziel, wert) snprintf((ziel), sizeof(ziel), "%s", (wert))

/* ------------------------------------------------------------------ start, end, settings */

EXPORT void EricFreeString(char *text) { free(text); }

/* The log folder holds the server stand-in's inbox; no log is written. */
EXPORT int EricInitialisiere(const char *pluginPfad, const char *logPfad, int ausfuehrlichesLog)
{
    (void)pluginPfad; (void)ausfuehrlichesLog;
    if (leer(logPfad)) return ERIC_GLOBAL_UNGUELTIGER_PARAMETER;
    if (!ist_verzeichnis(logPfad) && !verzeichnis_anlegen(logPfad)) return ERIC_GLOBAL_DATEI_NICHT_GEFUNDEN;
    free(log_pfad);
    log_pfad = kopie(logPfad);
    initialisiert = 1;
    return ERIC_OK;
}

EXPORT int EricBeende(void)
{
    if (!initialisiert) return ERIC_GLOBAL_ILLEGAL_STATE;
    for (int i = 0; i < MAX_HANDLES; i++) { free(handles[i]); handles[i] = NULL; }
    free(log_pfad);
    log_pfad = NULL;
    initialisiert = 0;
    return ERIC_OK;
}

/* The server is local, so no proxy is needed; the call only answers OK. */
EXPORT int EricSetProxy(int aktiv, const char *adresse, const char *port)
{
    (void)aktiv; (void)adresse; (void)port;
    return ERIC_OK;
}

EXPORT int EricGetVersionInfo(char **versionXml)
{
    if (versionXml) *versionXml = NULL;
    puffer p = {0};
    p_add(&p, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
    p_printf(&p, "<EricVersion xmlns=\"%s\">\n<Bibliothek>\n", NS_VERSION);
    p_elem(&p, "Name", "libericapi.so");
    p_elem(&p, "Produktversion", STELLVERTRETER_VERSION);
    p_add(&p, "</Bibliothek>\n</EricVersion>\n");
    ausgabe(versionXml, p_fertig(&p));
    return ERIC_OK;
}

EXPORT int EricHoleFehlerText(int code, char **text)
{
    if (text) *text = NULL;
    for (size_t i = 0; i < sizeof fehlertexte / sizeof fehlertexte[0]; i++)
        if (fehlertexte[i].code == code) { ausgabe(text, kopie(fehlertexte[i].text)); return ERIC_OK; }
    ausgabe(text, kopie("Zu diesem Fehlercode ist kein Text vorhanden."));
    return ERIC_GLOBAL_FEHLERMELDUNG_NICHT_VORHANDEN;
}

/* ------------------------------------------------------------------ checks */

/* Tax id: 11 digits, first not 0; in the first ten digits exactly one digit occurs twice or
   three times (three times not all in a row); check digit by ISO 7064 MOD 11,10. */
EXPORT int EricPruefeSteuerId(const char *steuerId)
{
    if (!steuerId || strlen(steuerId) != 11) return ERIC_GLOBAL_IDNUMMER_LAENGE_UNGUELTIG;
    if (!nur_ziffern(steuerId)) return ERIC_GLOBAL_IDNUMMER_NICHT_NUMERISCH;
    if (steuerId[0] == '0') return ERIC_GLOBAL_IDNUMMER_ERSTE_ZIFFER_UNGUELTIG;
    int anzahl[10] = {0}, mehrfach = 0, ziffer = -1;
    for (int i = 0; i < 10; i++) anzahl[steuerId[i] - '0']++;
    for (int z = 0; z < 10; z++) {
        if (anzahl[z] > 3) return ERIC_GLOBAL_IDNUMMER_NICHT_GENAU_EINE_ZIFFER_DOPPELT;
        if (anzahl[z] > 1) { mehrfach++; ziffer = z; }
    }
    if (mehrfach != 1) return ERIC_GLOBAL_IDNUMMER_NICHT_GENAU_EINE_ZIFFER_DOPPELT;
    if (anzahl[ziffer] == 3)
        for (int i = 0; i + 2 < 10; i++)
            if (steuerId[i] - '0' == ziffer && steuerId[i+1] == steuerId[i] && steuerId[i+2] == steuerId[i])
                return ERIC_GLOBAL_IDNUMMER_NICHT_GENAU_EINE_ZIFFER_DOPPELT;
    int produkt = 10;
    for (int i = 0; i < 10; i++) {
        int summe = (steuerId[i] - '0' + produkt) % 10;
        if (summe == 0) summe = 10;
        produkt = (summe * 2) % 11;
    }
    int pruefziffer = 11 - produkt;
    if (pruefziffer == 10) pruefziffer = 0;
    return pruefziffer == steuerId[10] - '0' ? ERIC_OK : ERIC_GLOBAL_IDNUMMER_PRUEFZIFFER_UNGUELTIG;
}

/* Tax number in the 13-digit form the program builds: state prefix, office, a 0 as fifth digit. */
EXPORT int EricPruefeSteuernummer(const char *steuernummer)
{
    if (!steuernummer || strlen(steuernummer) != 13 || !nur_ziffern(steuernummer)) return ERIC_GLOBAL_STEUERNUMMER_UNGUELTIG;
    if (!land_von(steuernummer) || steuernummer[4] != '0') return ERIC_GLOBAL_STEUERNUMMER_UNGUELTIG;
    return ERIC_OK;
}

/* Tax office number: 4 digits, or the first 4 of a 13-digit tax number, with a known state prefix. */
EXPORT int EricCheckBuFaNummer(const char *nummer)
{
    if (!nur_ziffern(nummer) || (strlen(nummer) != 4 && strlen(nummer) != 13)) return ERIC_GLOBAL_STEUERNUMMER_UNGUELTIG;
    return land_von(nummer) ? ERIC_OK : ERIC_GLOBAL_STEUERNUMMER_UNGUELTIG;
}

EXPORT int EricHoleFinanzamtLandNummern(char **xml)
{
    if (xml) *xml = NULL;
    puffer p = {0};
    p_add(&p, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FinanzamtLandNummern>\n");
    for (size_t i = 0; i < sizeof laender / sizeof laender[0]; i++) {
        int hat_amt = 0;
        for (size_t k = 0; k < ANZAHL_FINANZAEMTER; k++) if (!strcmp(finanzaemter[k].land, laender[i].praefix)) hat_amt = 1;
        if (!hat_amt) continue;
        p_add(&p, "<FinanzamtLand>\n");
        p_elem(&p, "FinanzamtLandNummer", laender[i].praefix);
        p_elem(&p, "Name", laender[i].land);
        p_add(&p, "</FinanzamtLand>\n");
    }
    p_add(&p, "</FinanzamtLandNummern>\n");
    ausgabe(xml, p_fertig(&p));
    return ERIC_OK;
}

EXPORT int EricHoleFinanzaemter(const char *landNummer, char **xml)
{
    if (xml) *xml = NULL;
    if (leer(landNummer)) return ERIC_GLOBAL_UNGUELTIGER_PARAMETER;
    puffer p = {0};
    int gefunden = 0;
    p_add(&p, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Finanzaemter>\n");
    for (size_t k = 0; k < ANZAHL_FINANZAEMTER; k++) {
        if (strcmp(finanzaemter[k].land, landNummer)) continue;
        gefunden = 1;
        p_add(&p, "<Finanzamt>\n");
        p_elem(&p, "BuFaNummer", finanzaemter[k].bufa);
        p_elem(&p, "Name", finanzaemter[k].name);
        p_add(&p, "</Finanzamt>\n");
    }
    p_add(&p, "</Finanzaemter>\n");
    if (!gefunden) { free(p.s); return ERIC_GLOBAL_UNGUELTIGER_PARAMETER; }
    ausgabe(xml, p_fertig(&p));
    return ERIC_OK;
}

EXPORT int EricHoleFinanzamtsdaten(const char *bufaNr, finanzamtsdaten *daten)
{
    if (daten) memset(daten, 0, sizeof *daten);
    if (leer(bufaNr) || !daten) return ERIC_GLOBAL_UNGUELTIGER_PARAMETER;
    for (size_t k = 0; k < ANZAHL_FINANZAEMTER; k++) {
        if (strcmp(finanzaemter[k].bufa, bufaNr)) continue;
        FELD(daten->BUFA_NR, finanzaemter[k].bufa);
        FELD(daten->Finanzamtsname, finanzaemter[k].name);
        FELD(daten->Strasse, finanzaemter[k].strasse);
        FELD(daten->PLZ, finanzaemter[k].plz);
        FELD(daten->Ort, finanzaemter[k].ort);
        FELD(daten->Telefon, finanzaemter[k].telefon);
        FELD(daten->Hauptstelle_BUFA_NR, finanzaemter[k].bufa);
        return ERIC_OK;
    }
    return ERIC_GLOBAL_UNGUELTIGER_PARAMETER;
}

/* ------------------------------------------------------------------ certificate */

EXPORT int EricCreateCertificates(const char *pin, const char *pfad, const zertifikat_parameter *param)
{
    if (leer(pfad) || !param) return ERIC_GLOBAL_UNGUELTIGER_PARAMETER;
    if (leer(pin)) return ERIC_CRYPT_PIN_BENOETIGT;
    char *datei = schluesseldatei(pfad);
    if (ist_datei(datei)) { free(datei); return ERIC_CRYPT_ZERTIFIKATSDATEI_EXISTIERT_BEREITS; }
    unsigned char salz[16], geheim[32], maske[32], verdeckt[32];
    char text[65];
    zufall(salz, 16);
    zufall(geheim, 32);
    pin_maske(salz, pin, maske);
    for (int i = 0; i < 32; i++) verdeckt[i] = geheim[i] ^ maske[i];
    eintraege e = {0};
    eintrag_setzen(&e, "name", param->name ? param->name : "");
    eintrag_setzen(&e, "organisation", param->organisation ? param->organisation : "");
    eintrag_setzen(&e, "ort", param->ort ? param->ort : "");
    eintrag_setzen(&e, "land", param->land ? param->land : "");
    eintrag_setzen(&e, "email", param->email ? param->email : "");
    hex(salz, 16, text);
    eintrag_setzen(&e, "salz", text);
    pin_pruefwert(salz, pin, text);
    eintrag_setzen(&e, "pinpruefwert", text);
    hex(verdeckt, 32, text);
    eintrag_setzen(&e, "schluessel", text);
    eintrag_setzen(&e, "fehlversuch", "0");
    int ok = eintraege_schreiben(datei, &e, "Schluesseldatei (PIN-geschuetzt)");
    eintraege_frei(&e);
    free(datei);
    return ok ? ERIC_OK : ERIC_GLOBAL_DATEI_NICHT_GEFUNDEN;
}

/* Opens the key file; the second value is its serial number (taken from the file's salt). */
EXPORT int EricGetHandleToCertificate(uint32_t *handle, uint32_t *seriennummer, const char *pfad)
{
    if (handle) *handle = 0;
    if (seriennummer) *seriennummer = 0;
    if (leer(pfad)) return ERIC_CRYPT_E_P11_SLOT_EMPTY;
    char *datei = schluesseldatei(pfad);
    eintraege e;
    unsigned char salz[16];
    if (!ist_datei(datei) || !eintraege_lesen(datei, &e)) { free(datei); return ERIC_CRYPT_E_PSE_PATH; }
    int gueltig = unhex(eintrag(&e, "salz"), salz, 16);
    eintraege_frei(&e);
    if (!gueltig) { free(datei); return ERIC_CRYPT_E_PSE_PATH; }
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (handles[i]) continue;
        handles[i] = datei;
        if (handle) *handle = (uint32_t)i + 1;
        if (seriennummer) *seriennummer = (uint32_t)salz[0] << 24 | (uint32_t)salz[1] << 16 | (uint32_t)salz[2] << 8 | salz[3];
        return ERIC_OK;
    }
    free(datei);
    return ERIC_CRYPT_E_INVALID_HANDLE;
}

EXPORT int EricCloseHandleToCertificate(uint32_t handle)
{
    const char *datei;
    int rc = handle_datei(handle, &datei);
    if (rc != ERIC_OK) return rc;
    free(handles[handle-1]);
    handles[handle-1] = NULL;
    return ERIC_OK;
}

/* PIN status: 0 no wrong PIN, 2 the last PIN entered was wrong. A key file never locks. */
EXPORT int EricGetPinStatus(uint32_t handle, uint32_t *status, uint32_t schluesseltyp)
{
    (void)schluesseltyp;
    const char *datei;
    int rc = handle_datei(handle, &datei);
    if (rc != ERIC_OK) return rc;
    eintraege e;
    if (!eintraege_lesen(datei, &e)) return ERIC_CRYPT_E_PSE_PATH;
    int fehlversuch = !strcmp(eintrag(&e, "fehlversuch"), "1");
    eintraege_frei(&e);
    if (status) *status = fehlversuch ? PIN_STATUS_FEHLVERSUCH : PIN_STATUS_OK;
    return ERIC_OK;
}

/* Key of the certificate behind the handle, unlocked with the PIN. */
static int schluessel_mit_pin(const verschluesselungs_parameter *param, char **schluessel)
{
    const char *datei;
    unsigned char geheim[32];
    if (!param) return ERIC_GLOBAL_VERSCHLUESSELUNGS_PARAMETER_NICHT_ANGEGEBEN;
    int rc = handle_datei(param->zertifikatHandle, &datei);
    if (rc == ERIC_OK) rc = pin_pruefen(datei, param->pin, geheim);
    if (rc == ERIC_OK) *schluessel = oeffentlicher_schluessel(geheim);
    return rc;
}

EXPORT int EricGetPublicKey(const verschluesselungs_parameter *param, char **schluesselBase64)
{
    if (schluesselBase64) *schluesselBase64 = NULL;
    char *schluessel = NULL;
    int rc = schluessel_mit_pin(param, &schluessel);
    if (rc == ERIC_OK) ausgabe(schluesselBase64, schluessel);
    return rc;
}

EXPORT int EricDekodiere(const verschluesselungs_parameter *param, const char *datenpaket, char **klartext)
{
    if (klartext) *klartext = NULL;
    if (leer(datenpaket)) return ERIC_GLOBAL_UNGUELTIGER_PARAMETER;
    char *schluessel = NULL;
    int rc = schluessel_mit_pin(param, &schluessel);
    if (rc != ERIC_OK) return rc;
    char *text = datenpaket_entpacken(schluessel, datenpaket);
    free(schluessel);
    if (!text) return ERIC_CRYPT_E_DECRYPT;
    ausgabe(klartext, text);
    return ERIC_OK;
}

/* ------------------------------------------------------------------ transfer header and check */

EXPORT int EricCreateTH(const char *datenteil, const char *verfahren, const char *datenart, const char *vorgang,
                        const char *testmerker, const char *herstellerId, const char *datenLieferant,
                        const char *versionClient, const char *publicKey, char **transferXml, char **validierung)
{
    if (transferXml) *transferXml = NULL;
    if (validierung) *validierung = NULL;
    if (!datenteil || leer(verfahren) || leer(datenart) || leer(vorgang)) return ERIC_TRANSFER_ERR_PARAM;
    const char *start = datenteil;
    if (!strncmp(start, "\xEF\xBB\xBF", 3)) start += 3;
    while (*start && strchr(" \t\r\n", *start)) start++;
    if (!strncmp(start, "<?xml", 5)) {
        const char *ende = strstr(start, "?>");
        if (ende) {
            start = ende + 2;
            while (*start == '\r' || *start == '\n') start++;
        }
    }
    if (!strstr(start, "<DatenTeil")) return ERIC_TRANSFER_ERR_DATENTEILNOTFOUND;
    puffer p = {0};
    p_add(&p, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
    p_printf(&p, "<Elster xmlns=\"%s\">\n<TransferHeader version=\"11\">\n", NS_ELSTER);
    p_elem(&p, "Verfahren", verfahren);
    p_elem(&p, "DatenArt", datenart);
    p_elem(&p, "Vorgang", vorgang);
    if (!leer(testmerker)) p_elem(&p, "Testmerker", testmerker);
    p_elem(&p, "HerstellerID", herstellerId);
    p_elem(&p, "DatenLieferant", datenLieferant);
    if (!leer(publicKey)) {
        p_add(&p, "<Datei>\n");
        p_elem(&p, "TransportSchluessel", publicKey);
        p_add(&p, "</Datei>\n");
    }
    p_elem(&p, "VersionClient", versionClient);
    p_add(&p, "</TransferHeader>\n");
    p_add(&p, start);
    if (p.n && p.s[p.n-1] != '\n') p_add(&p, "\n");
    p_add(&p, "</Elster>\n");
    ausgabe(transferXml, p_fertig(&p));
    ausgabe(validierung, kopie(""));
    return ERIC_OK;
}

/* Faults of a check, written out in line order (the program reads them in that order). */
typedef struct { int zeile, spalte, nr; char text[600]; } fehler;
typedef struct { fehler *liste; int n; } fehlerliste;

static void fehlerzeile(fehlerliste *f, int zeile, int spalte, const char *fmt, ...)
{
    f->liste = realloc(f->liste, (size_t)(f->n + 1) * sizeof *f->liste);
    fehler *e = &f->liste[f->n];
    e->zeile = zeile; e->spalte = spalte; e->nr = f->n++;
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(e->text, sizeof e->text, fmt, ap);
    va_end(ap);
}
static int fehler_vergleich(const void *a, const void *b)
{
    const fehler *x = a, *y = b;
    return x->zeile != y->zeile ? x->zeile - y->zeile : x->nr - y->nr;
}
static int fehler_ausgeben(fehlerliste *f, puffer *p)
{
    int n = f->n;
    qsort(f->liste, (size_t)n, sizeof *f->liste, fehler_vergleich);
    for (int i = 0; i < n; i++)
        p_printf(p, "Fehler: XML Document in Zeile %d Spalte %d: %s\n", f->liste[i].zeile, f->liste[i].spalte, f->liste[i].text);
    free(f->liste);
    return n;
}

/* Checks a transfer XML: well-formed, the transfer header's required parts, and a data part
   with at least one block that has a data header with a ticket and data. Each fault becomes a
   line in p; returns the number of faults. */
static int transfer_pruefen(const char *verfahren, const char *xml, puffer *p)
{
    static const char *pflicht[] = { "Verfahren", "DatenArt", "Vorgang", "HerstellerID", "DatenLieferant" };
    fehlerliste f = {0};
    leser l;
    knoten *wurzel = xml_lesen(xml, &l);
    if (!wurzel) {
        fehlerzeile(&f, l.fehlerzeile, l.fehlerspalte, "%s", l.fehler);
        return fehler_ausgeben(&f, p);
    }
    if (strcmp(wurzel->lokal, "Elster"))
        fehlerzeile(&f, wurzel->zeile, wurzel->spalte, "Das Wurzelelement '%s' ist nicht 'Elster'", wurzel->name);
    knoten *th = kind(wurzel, "TransferHeader");
    if (!th)
        fehlerzeile(&f, wurzel->zeile, wurzel->spalte, "Das Element 'TransferHeader' fehlt");
    for (size_t i = 0; th && i < sizeof pflicht / sizeof pflicht[0]; i++) {
        knoten *k = kind(th, pflicht[i]);
        char *t = k ? text_von(k) : NULL;
        if (!k) fehlerzeile(&f, th->zeile, th->spalte, "Im TransferHeader fehlt das Element '%s'", pflicht[i]);
        else if (!*t) fehlerzeile(&f, k->zeile, k->spalte, "Das Element '%s' ist leer", pflicht[i]);
        else if (i == 0 && strcmp(t, verfahren))
            fehlerzeile(&f, k->zeile, k->spalte, "Das Verfahren '%s' passt nicht zum Verfahren '%s' des Aufrufs", t, verfahren);
        free(t);
    }
    knoten *tm = kind(th, "Testmerker");
    if (tm) {
        char *t = text_von(tm);
        if (strlen(t) != 9 || !nur_ziffern(t))
            fehlerzeile(&f, tm->zeile, tm->spalte, "Der Testmerker '%s' ist nicht neunstellig numerisch", t);
        free(t);
    }
    /* A wage-tax return goes to the tax office and holds its case below Anmeldungssteuern. */
    knoten *da = kind(th, "DatenArt");
    char *datenart = da ? text_von(da) : NULL;
    int lsta = datenart && !strcmp(datenart, "LStA");
    free(datenart);
    knoten *dt = kind(wurzel, "DatenTeil");
    if (!dt)
        fehlerzeile(&f, wurzel->zeile, wurzel->spalte, "Das Element 'DatenTeil' fehlt");
    else if (!kind(dt, "Nutzdatenblock"))
        fehlerzeile(&f, dt->zeile, dt->spalte, "Der DatenTeil enthaelt keinen Nutzdatenblock");
    for (knoten *nb = dt ? dt->erstes : NULL; nb; nb = nb->next) {
        if (strcmp(nb->lokal, "Nutzdatenblock")) {
            fehlerzeile(&f, nb->zeile, nb->spalte, "Unerwartetes Element '%s' im DatenTeil", nb->name);
            continue;
        }
        knoten *nh = kind(nb, "NutzdatenHeader"), *nd = kind(nb, "Nutzdaten");
        knoten *ticket = kind(nh, "NutzdatenTicket");
        char *t = ticket ? text_von(ticket) : NULL;
        if (!nh) fehlerzeile(&f, nb->zeile, nb->spalte, "Im Nutzdatenblock fehlt das Element 'NutzdatenHeader'");
        else if (!ticket || !*t) fehlerzeile(&f, nh->zeile, nh->spalte, "Im NutzdatenHeader fehlt das NutzdatenTicket");
        free(t);
        if (!nd) fehlerzeile(&f, nb->zeile, nb->spalte, "Im Nutzdatenblock fehlt das Element 'Nutzdaten'");
        else if (!nd->erstes) fehlerzeile(&f, nd->zeile, nd->spalte, "Das Element 'Nutzdaten' enthaelt keine Daten");
        else if (lsta && !kind(kind(nd, "Anmeldungssteuern"), "Steuerfall"))
            fehlerzeile(&f, nd->zeile, nd->spalte, "In den Nutzdaten der Anmeldung fehlt 'Anmeldungssteuern/Steuerfall'");
        knoten *emp = kind(nh, "Empfaenger");
        const char *id = emp ? attr_wert(emp, "id") : NULL;
        if (lsta && nh && (!id || strcmp(id, "F")))
            fehlerzeile(&f, emp ? emp->zeile : nh->zeile, emp ? emp->spalte : nh->spalte,
                        "Eine Anmeldung geht an das Finanzamt: Empfaenger mit id 'F' erwartet");
    }
    knoten_frei(wurzel);
    return fehler_ausgeben(&f, p);
}

EXPORT int EricCheckXML(const char *verfahren, const char *xml, char **validierung)
{
    if (validierung) *validierung = NULL;
    if (leer(verfahren) || leer(xml)) return ERIC_GLOBAL_UNKNOWN_PARAMETER_ERROR;
    puffer zeilen = {0}, p = {0};
    int anzahl = transfer_pruefen(verfahren, xml, &zeilen);
    if (anzahl) {
        p_printf(&p, "XML-Datei wurde mit %d Fehler(n) geprueft.\n", anzahl);
        p_add(&p, zeilen.s);
    }
    free(zeilen.s);
    ausgabe(validierung, p_fertig(&p));
    return anzahl ? ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER : ERIC_OK;
}

/* ------------------------------------------------------------------ the server stand-in */

static char *posteingang(void) { return pfad_verbinden(log_pfad, "Posteingang"); }

static char *eingang_datei(const char *ticket, const char *endung)
{
    char *ordner = posteingang(), name[128];
    snprintf(name, sizeof name, "%s.%s", ticket, endung);
    char *r = pfad_verbinden(ordner, name);
    free(ordner);
    return r;
}

/* Transfer ticket: hash of a running number and the XML sent. */
static void ticket_berechnen(const char *xml, char ticket[21])
{
    char *ordner = posteingang(), *datei = pfad_verbinden(ordner, "zaehler"), *alt = datei_lesen(datei), zahl[32];
    long n = alt ? atol(alt) + 1 : 1;
    snprintf(zahl, sizeof zahl, "%ld\n", n);
    datei_schreiben(datei, zahl);
    unsigned char h[32];
    hash3(zahl, strlen(zahl), xml, strlen(xml), NULL, 0, h);
    hex(h, 10, ticket);
    free(alt); free(datei); free(ordner);
}

static void element_kopieren(puffer *p, knoten *th, const char *name)
{
    knoten *k = kind(th, name);
    if (!k) return;
    char *t = text_von(k);
    p_elem(p, name, t);
    free(t);
}

static void rc_block(puffer *p, const char *code, const char *text)
{
    p_add(p, "<RC>\n<Rueckgabe>\n");
    p_elem(p, "Code", code);
    p_elem(p, "Text", text);
    p_add(p, "</Rueckgabe>\n</RC>\n");
}

/* Start of the server's answer: the request's transfer header with ticket, date and result. */
static void antwort_kopf(puffer *p, knoten *th, const char *ticket, const char *eingang, const char *code, const char *text)
{
    p_add(p, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
    p_printf(p, "<Elster xmlns=\"%s\">\n<TransferHeader version=\"11\">\n", NS_ELSTER);
    element_kopieren(p, th, "Verfahren");
    element_kopieren(p, th, "DatenArt");
    element_kopieren(p, th, "Vorgang");
    p_elem(p, "TransferTicket", ticket);
    element_kopieren(p, th, "Testmerker");
    element_kopieren(p, th, "HerstellerID");
    element_kopieren(p, th, "DatenLieferant");
    p_elem(p, "EingangsDatum", eingang);
    rc_block(p, code, text);
    element_kopieren(p, th, "VersionClient");
    p_add(p, "</TransferHeader>\n<DatenTeil>\n");
}

/* A block of the answer with the request block's ticket; inhalt (may be NULL) is its data. */
static void antwort_block(puffer *p, knoten *nb, const char *code, const char *text, const char *inhalt)
{
    knoten *ticket = kind(kind(nb, "NutzdatenHeader"), "NutzdatenTicket");
    char *t = ticket ? text_von(ticket) : kopie("");
    p_add(p, "<Nutzdatenblock>\n<NutzdatenHeader version=\"11\">\n");
    p_elem(p, "NutzdatenTicket", t);
    rc_block(p, code, text);
    p_add(p, "</NutzdatenHeader>\n");
    if (inhalt) { p_add(p, "<Nutzdaten>\n"); p_add(p, inhalt); p_add(p, "</Nutzdaten>\n"); }
    p_add(p, "</Nutzdatenblock>\n");
    free(t);
}

/* Protocol of a kept filing, as the server hands it out. */
static char *protokoll_erstellen(eintraege *info, const char *xml)
{
    leser l;
    knoten *wurzel = xml_lesen(xml, &l);
    knoten *th = kind(wurzel, "TransferHeader");
    puffer p = {0};
    p_add(&p, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Protokoll>\n");
    p_elem(&p, "TransferTicket", eintrag(info, "ticket"));
    p_elem(&p, "EingangsDatum", eintrag(info, "eingang"));
    element_kopieren(&p, th, "Verfahren");
    element_kopieren(&p, th, "DatenArt");
    element_kopieren(&p, th, "Testmerker");
    element_kopieren(&p, th, "DatenLieferant");
    for (knoten *nb = kind(kind(wurzel, "DatenTeil"), "Nutzdatenblock"); nb; nb = nb->next) {
        if (strcmp(nb->lokal, "Nutzdatenblock")) continue;
        knoten *nh = kind(nb, "NutzdatenHeader");
        char anzahl[16];
        snprintf(anzahl, sizeof anzahl, "%d", anzahl_kinder(kind(nb, "Nutzdaten")));
        p_add(&p, "<Nutzdatenblock>\n");
        element_kopieren(&p, nh, "NutzdatenTicket");
        element_kopieren(&p, nh, "Empfaenger");
        p_elem(&p, "AnzahlDatensaetze", anzahl);
        p_elem(&p, "Ergebnis", "Die Daten wurden angenommen und verarbeitet.");
        p_add(&p, "</Nutzdatenblock>\n");
    }
    p_add(&p, "</Protokoll>\n");
    knoten_frei(wurzel);
    return p_fertig(&p);
}

/* A filing: kept in the inbox, answered with its transfer ticket. */
static int einreichen(const char *xml, knoten *wurzel, knoten *th, char *ticket, puffer *antwort)
{
    char eingang[32], datum[16];
    char *ordner = posteingang();
    int ok = verzeichnis_anlegen(ordner);
    free(ordner);
    if (!ok) return ERIC_GLOBAL_DATEI_NICHT_GEFUNDEN;
    ticket_berechnen(xml, ticket);
    jetzt("%Y%m%d%H%M%S", eingang, sizeof eingang);
    jetzt("%Y%m%d", datum, sizeof datum);
    char *datei = eingang_datei(ticket, "xml");
    ok = datei_schreiben(datei, xml);
    free(datei);
    eintraege info = {0};
    char *t;
    eintrag_setzen(&info, "ticket", ticket);
    eintrag_setzen(&info, "eingang", eingang);
    eintrag_setzen(&info, "datum", datum);
    t = text_von(kind(th, "Verfahren")); eintrag_setzen(&info, "verfahren", t); free(t);
    t = text_von(kind(th, "DatenArt")); eintrag_setzen(&info, "datenart", t); free(t);
    t = text_von(kind(kind(th, "Datei"), "TransportSchluessel")); eintrag_setzen(&info, "schluessel", t); free(t);
    eintrag_setzen(&info, "bestaetigt", "0");
    datei = eingang_datei(ticket, "info");
    ok = ok && eintraege_schreiben(datei, &info, "Eingegangene Datenlieferung");
    free(datei);
    eintraege_frei(&info);
    if (!ok) return ERIC_GLOBAL_DATEI_NICHT_GEFUNDEN;
    antwort_kopf(antwort, th, ticket, eingang, "0", "Die Daten wurden erfolgreich angenommen.");
    for (knoten *nb = kind(kind(wurzel, "DatenTeil"), "Nutzdatenblock"); nb; nb = nb->next)
        if (!strcmp(nb->lokal, "Nutzdatenblock")) antwort_block(antwort, nb, "0", "Nutzdaten angenommen.", NULL);
    p_add(antwort, "</DatenTeil>\n</Elster>\n");
    return ERIC_OK;
}

typedef struct { char eingang[32]; char ticket[64]; } treffer;
static int treffer_vergleich(const void *a, const void *b)
{
    int r = strcmp(((const treffer *)a)->eingang, ((const treffer *)b)->eingang);
    return r ? r : strcmp(((const treffer *)a)->ticket, ((const treffer *)b)->ticket);
}

/* Kept filings that match a request: by delivery ticket, date range (yyyyMMdd) and "neue"
   (not yet confirmed). Writes one <Id> per filing; the id of a protocol is the filing's ticket. */
static void anfrage_beantworten(knoten *anfrage, puffer *p)
{
    char *lieferticket = wert_von(anfrage, "lieferticket"), *von = wert_von(anfrage, "von"),
         *bis = wert_von(anfrage, "bis"), *einschraenkung = wert_von(anfrage, "einschraenkung");
    char *ordner = posteingang();
    DIR *d = opendir(ordner);
    treffer *liste = NULL;
    size_t n = 0;
    for (struct dirent *e = d ? readdir(d) : NULL; e; e = readdir(d)) {
        size_t len = strlen(e->d_name);
        if (len < 6 || strcmp(e->d_name + len - 5, ".info")) continue;
        char *datei = pfad_verbinden(ordner, e->d_name);
        eintraege info;
        if (eintraege_lesen(datei, &info)) {
            const char *datum = eintrag(&info, "datum");
            int passt = (leer(lieferticket) || !strcmp(lieferticket, eintrag(&info, "ticket")))
                     && (leer(von) || strcmp(datum, von) >= 0)
                     && (leer(bis) || strcmp(datum, bis) <= 0)
                     && (leer(einschraenkung) || strcmp(einschraenkung, "neue") || !strcmp(eintrag(&info, "bestaetigt"), "0"));
            if (passt) {
                liste = realloc(liste, (n + 1) * sizeof *liste);
                snprintf(liste[n].eingang, sizeof liste[n].eingang, "%s", eintrag(&info, "eingang"));
                snprintf(liste[n].ticket, sizeof liste[n].ticket, "%s", eintrag(&info, "ticket"));
                n++;
            }
            eintraege_frei(&info);
        }
        free(datei);
    }
    if (d) closedir(d);
    qsort(liste, n, sizeof *liste, treffer_vergleich);
    p_add(p, "<Anfrage>\n");
    for (size_t i = 0; i < n; i++) {
        p_add(p, "<Id id=\"");
        p_esc(p, liste[i].ticket);
        p_add(p, "\">");
        p_esc(p, liste[i].ticket);
        p_add(p, "</Id>\n");
    }
    p_add(p, "</Anfrage>\n");
    free(liste); free(ordner);
    free(lieferticket); free(von); free(bis); free(einschraenkung);
}

/* A protocol request (Anfrage, Abholung, Empfangsbestaetigung), answered from the inbox. */
static int abholung(const char *xml, knoten *wurzel, knoten *th, char *ticket, puffer *antwort)
{
    knoten *da = finde(kind(wurzel, "DatenTeil"), "Datenabholung");
    knoten *auftrag = da ? da->erstes : NULL;
    if (!auftrag) return ERIC_TRANSFER_ERR_XMLTAG_NICHT_GEFUNDEN;
    char eingang[32];
    jetzt("%Y%m%d%H%M%S", eingang, sizeof eingang);
    ticket_berechnen(xml, ticket);
    const char *code = "0", *text = "Die Anfrage wurde bearbeitet.";
    puffer inhalt = {0};
    p_add(&inhalt, "<Datenabholung xmlns=\"");
    p_esc(&inhalt, da->ns);
    p_add(&inhalt, "\"");
    if (attr_wert(da, "version")) {
        p_add(&inhalt, " version=\"");
        p_esc(&inhalt, attr_wert(da, "version"));
        p_add(&inhalt, "\"");
    }
    p_add(&inhalt, ">\n");
    if (!strcmp(auftrag->lokal, "Anfrage")) {
        anfrage_beantworten(auftrag, &inhalt);
    } else if (!strcmp(auftrag->lokal, "Abholung") || !strcmp(auftrag->lokal, "Empfangsbestaetigung")) {
        char *id = wert_von(auftrag, "id");
        char *infodatei = eingang_datei(leer(id) ? "-" : id, "info");
        eintraege info;
        if (leer(id) || strchr(id, '/') || !eintraege_lesen(infodatei, &info)) {
            code = "1"; text = "Zu dieser Id liegt kein Protokoll vor.";
        } else if (!strcmp(auftrag->lokal, "Abholung")) {
            /* The protocol is encoded for the key in the request, else for the key of the filing. */
            char *schluessel = text_von(kind(kind(th, "Datei"), "TransportSchluessel"));
            if (leer(schluessel)) { free(schluessel); schluessel = kopie(eintrag(&info, "schluessel")); }
            char *xmldatei = eingang_datei(id, "xml"), *gesendet = datei_lesen(xmldatei);
            if (leer(schluessel) || !gesendet) {
                code = "2"; text = "Das Protokoll kann nicht verschluesselt werden: kein Transportschluessel.";
            } else {
                char *protokoll = protokoll_erstellen(&info, gesendet);
                char *paket = datenpaket_packen(schluessel, protokoll);
                p_add(&inhalt, "<Abholung>\n<Datenpaket id=\"");
                p_esc(&inhalt, id);
                p_add(&inhalt, "\">");
                p_add(&inhalt, paket);
                p_add(&inhalt, "</Datenpaket>\n</Abholung>\n");
                free(protokoll); free(paket);
            }
            free(schluessel); free(xmldatei); free(gesendet);
            eintraege_frei(&info);
        } else {
            eintrag_setzen(&info, "bestaetigt", "1");
            eintraege_schreiben(infodatei, &info, "Eingegangene Datenlieferung");
            eintraege_frei(&info);
            p_add(&inhalt, "<Empfangsbestaetigung>\n<Id id=\"");
            p_esc(&inhalt, id);
            p_add(&inhalt, "\">");
            p_esc(&inhalt, id);
            p_add(&inhalt, "</Id>\n</Empfangsbestaetigung>\n");
        }
        free(id); free(infodatei);
    } else {
        free(inhalt.s);
        return ERIC_TRANSFER_ERR_XMLTAG_NICHT_GEFUNDEN;
    }
    p_add(&inhalt, "</Datenabholung>\n");
    antwort_kopf(antwort, th, ticket, eingang, code, text);
    for (knoten *nb = kind(kind(wurzel, "DatenTeil"), "Nutzdatenblock"); nb; nb = nb->next)
        if (!strcmp(nb->lokal, "Nutzdatenblock")) antwort_block(antwort, nb, code, text, strcmp(code, "0") ? NULL : inhalt.s);
    p_add(antwort, "</DatenTeil>\n</Elster>\n");
    free(inhalt.s);
    return strcmp(code, "0") ? ERIC_GLOBAL_PRUEF_FEHLER : ERIC_OK;
}

static char *rueckgabe_xml(int rc, const char *ticket, const char *pruefung)
{
    puffer p = {0};
    char code[16], *text = NULL;
    snprintf(code, sizeof code, "%d", rc);
    EricHoleFehlerText(rc, &text);
    p_add(&p, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Rueckgabe>\n");
    p_elem(&p, "Code", code);
    p_elem(&p, "Text", text);
    if (!leer(ticket)) p_elem(&p, "TransferTicket", ticket);
    if (!leer(pruefung)) p_elem(&p, "Pruefung", pruefung);
    p_add(&p, "</Rueckgabe>\n");
    free(text);
    return p_fertig(&p);
}

/* Checks and sends (ERIC_SENDE, the only flag the callers pass) a transfer XML. Sending needs the
   certificate handle and PIN; the server stand-in keeps filings and answers protocol requests. */
EXPORT int EricBearbeiteVorgang(const char *xml, const char *datenartVersion, int flags, const void *druckParameter,
                                const verschluesselungs_parameter *crypt, uint32_t *antwortLaenge,
                                char **rueckgabe, char **serverantwort)
{
    if (rueckgabe) *rueckgabe = NULL;
    if (serverantwort) *serverantwort = NULL;
    (void)druckParameter;
    if (leer(xml) || leer(datenartVersion) || flags != ERIC_SENDE) return ERIC_GLOBAL_UNGUELTIGER_PARAMETER;
    if (!initialisiert) return ERIC_GLOBAL_ILLEGAL_STATE;

    leser l;
    knoten *wurzel = xml_lesen(xml, &l);
    knoten *th = kind(wurzel, "TransferHeader");
    char *verfahren = th && kind(th, "Verfahren") ? text_von(kind(th, "Verfahren")) : kopie("");
    puffer zeilen = {0}, antwort = {0};
    char ticket[64] = "";
    int rc = ERIC_OK;
    if (!wurzel) rc = ERIC_IO_PARSE_FEHLER;
    else if (transfer_pruefen(verfahren, xml, &zeilen)) rc = ERIC_IO_READER_SCHEMA_VALIDIERUNGSFEHLER;
    if (rc == ERIC_IO_PARSE_FEHLER)
        p_printf(&zeilen, "Fehler: XML Document in Zeile %d Spalte %d: %s\n", l.fehlerzeile, l.fehlerspalte, l.fehler);

    if (rc == ERIC_OK) {
        char *schluessel = NULL;
        if (!crypt) rc = ERIC_GLOBAL_VERSCHLUESSELUNGS_PARAMETER_NICHT_ANGEGEBEN;
        else rc = schluessel_mit_pin(crypt, &schluessel);
        free(schluessel);
        if (rc == ERIC_OK)
            rc = !strcmp(verfahren, "ElsterDatenabholung") ? abholung(xml, wurzel, th, ticket, &antwort)
                                                            : einreichen(xml, wurzel, th, ticket, &antwort);
    }
    if (antwortLaenge) *antwortLaenge = (uint32_t)antwort.n;
    ausgabe(rueckgabe, rueckgabe_xml(rc, ticket, zeilen.s));
    ausgabe(serverantwort, p_fertig(&antwort));
    free(zeilen.s); free(verfahren);
    knoten_frei(wurzel);
    return rc;
}

/* Reads the transfer ticket and the result codes from a server answer: code and text of the
   transfer header, and one line "ticket: code text" per data block. */
EXPORT int EricGetErrormessagesFromXMLAnswer(const char *xml, char **transferticket, char **thCode,
                                             char **thText, char **blockFehler)
{
    if (transferticket) *transferticket = NULL;
    if (thCode) *thCode = NULL;
    if (thText) *thText = NULL;
    if (blockFehler) *blockFehler = NULL;
    leser l;
    knoten *wurzel = xml_lesen(xml, &l);
    if (!wurzel) return ERIC_IO_PARSE_FEHLER;
    knoten *th = kind(wurzel, "TransferHeader");
    if (!th) { knoten_frei(wurzel); return ERIC_TRANSFER_ERR_XML_THEADER; }
    knoten *rg = kind(kind(th, "RC"), "Rueckgabe");
    puffer p = {0};
    for (knoten *nb = kind(kind(wurzel, "DatenTeil"), "Nutzdatenblock"); nb; nb = nb->next) {
        knoten *nh = kind(nb, "NutzdatenHeader"), *nrg = kind(kind(nh, "RC"), "Rueckgabe");
        char *t = text_von(kind(nh, "NutzdatenTicket")), *c = text_von(kind(nrg, "Code")), *x = text_von(kind(nrg, "Text"));
        p_printf(&p, "%s: %s %s\n", t, c, x);
        free(t); free(c); free(x);
    }
    ausgabe(transferticket, text_von(kind(th, "TransferTicket")));
    ausgabe(thCode, text_von(kind(rg, "Code")));
    ausgabe(thText, text_von(kind(rg, "Text")));
    ausgabe(blockFehler, p_fertig(&p));
    knoten_frei(wurzel);
    return ERIC_OK;
}

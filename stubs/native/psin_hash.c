/* Stand-in for the hashing library psin_hash.dll (built as libpsin_hash.so), for
   Utils.ConsistentHash. The product's own hash function is not in the repo, so this one is
   64-bit FNV-1a over the UTF-16 text (up to its NUL), masked to a non-negative value; the
   collapsed variant first turns each run of white space into one blank and drops it at both
   ends, and folds the letters A-Z to lower case, so statements that differ only in layout or
   letter case get one hash. */
#include <stdint.h>
#include <stdlib.h>

static const uint64_t FNV_OFFSET = 14695981039346656037ULL, FNV_PRIME = 1099511628211ULL;

static int blank(uint16_t c) { return c == ' ' || c == '\t' || c == '\r' || c == '\n'; }

static uint64_t add(uint64_t h, uint16_t c)
{
    h = (h ^ (c & 0xff)) * FNV_PRIME;
    return (h ^ (c >> 8)) * FNV_PRIME;
}

static int64_t hash(const uint16_t *text, int collapse)
{
    uint64_t h = FNV_OFFSET;
    int pending = 0, started = 0;
    for (; text && *text; text++) {
        if (collapse && blank(*text)) {
            pending = started;
            continue;
        }
        if (pending)
            h = add(h, ' ');
        h = add(h, collapse && *text >= 'A' && *text <= 'Z' ? *text + 32 : *text);
        pending = 0;
        started = 1;
    }
    return (int64_t)(h & INT64_MAX);
}

void *CHV_init(void) { return calloc(1, 1); }
void CHV_close(void *handle) { free(handle); }
int64_t CHV_getCollapsedHashValue(void *handle, const uint16_t *text) { return hash(text, 1); }
int64_t CHV_getHashValue(const uint16_t *text) { return hash(text, 0); }

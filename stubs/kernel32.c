/*
 * Stand-in for Windows' kernel32 INI calls GetPrivateProfileString and WritePrivateProfileString,
 * built by the build (gcc) into kernel32.dll beside every program that loads src/.
 * Sections and keys match without regard to case; values are trimmed.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *load(const char *path)
{
	FILE *f = fopen(path, "rb");
	if (!f) return calloc(1, 1);
	fseek(f, 0, SEEK_END);
	long n = ftell(f);
	rewind(f);
	char *text = calloc(1, n + 1);
	n = fread(text, 1, n, f);
	fclose(f);
	return text;
}

static void trim(const char **s, const char **e)
{
	while (*s < *e && isspace((unsigned char)**s)) (*s)++;
	while (*e > *s && isspace((unsigned char)(*e)[-1])) (*e)--;
}

static int same(const char *s, const char *e, const char *word)
{
	size_t n = strlen(word);
	return (size_t)(e - s) == n && strncasecmp(s, word, n) == 0;
}

/* Reads the line at l: returns 1 for a section header (name in a..b), 2 for key=value (key in
 * a..b, value in *v..*ve), 0 otherwise; *next is the start of the following line. */
static int line(const char *l, const char **a, const char **b, const char **v, const char **ve, const char **next)
{
	const char *end = strchr(l, '\n');
	if (!end) end = l + strlen(l);
	*next = *end ? end + 1 : end;
	const char *s = l, *e = end;
	trim(&s, &e);
	const char *q;
	if (s < e && *s == '[' && (q = memchr(s, ']', e - s))) {
		*a = s + 1; *b = q; trim(a, b);
		return 1;
	}
	if (!(q = memchr(s, '=', e - s))) return 0;
	*a = s; *b = q; trim(a, b);
	*v = q + 1; *ve = e; trim(v, ve);
	return 2;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, int size, const char *path)
{
	char *text = load(path);
	const char *val = def, *vend = def + strlen(def), *a, *b, *v, *ve, *next;
	int in = 0;
	for (const char *l = text; *l; l = next) {
		int kind = line(l, &a, &b, &v, &ve, &next);
		if (kind == 1) in = same(a, b, section);
		else if (kind == 2 && in && same(a, b, key)) { val = v; vend = ve; break; }
	}
	int len = size > 0 ? (int)(vend - val) : 0;
	if (len > size - 1) len = size - 1;
	if (size > 0) { memcpy(out, val, len); out[len] = 0; }
	free(text);
	return len;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
	char *text = load(path);
	size_t m = 0;
	char *o = malloc(strlen(text) + strlen(section) + strlen(key) + strlen(value) + 16);
	const char *a, *b, *v, *ve, *next;
	int in = 0, seen = 0, done = 0;
	for (const char *l = text; *l; l = next) {
		int kind = line(l, &a, &b, &v, &ve, &next);
		if (kind == 1) {
			if (in && !done) { m += sprintf(o + m, "%s=%s\n", key, value); done = 1; }
			in = same(a, b, section);
			seen |= in;
		} else if (kind == 2 && in && !done && same(a, b, key)) {
			m += sprintf(o + m, "%s=%s\n", key, value);
			done = 1;
			continue;
		}
		memcpy(o + m, l, next - l);
		m += next - l;
		if (next[-1] != '\n') o[m++] = '\n';
	}
	if (!done) {
		if (!seen) m += sprintf(o + m, "[%s]\n", section);
		m += sprintf(o + m, "%s=%s\n", key, value);
	}
	FILE *f = fopen(path, "wb");
	int ok = f && fwrite(o, 1, m, f) == m;
	if (f) fclose(f);
	free(o);
	free(text);
	return ok;
}

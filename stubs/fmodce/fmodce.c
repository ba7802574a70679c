/* Stand-in for FMOD CE (fmodce.dll) and the device's speaker, with only the calls that
 * src/Form1.cs makes. Open decodes the named MP3 with libmpg123 to learn its length; Play starts
 * a clock and prints a line to stderr, since there is no speaker here. */
#include <mpg123.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct
{
	char *name;
	int lengthMs;
	long long startMs; /* 0 until Play and after Stop */
} Stream;

static long long nowMs(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

int FSOUND_Init(int mixrate, int maxsoftwarechannels, int flags)
{
	return mpg123_init() == MPG123_OK;
}

void FSOUND_Close(void)
{
}

/* data is the null-terminated file name; mode, offset and length are not used. */
Stream *FSOUND_Stream_Open(const char *data, int mode, int offset, int length)
{
	mpg123_handle *mh = mpg123_new(NULL, NULL);
	long rate;
	int channels, encoding;
	Stream *s = NULL;

	if (mh && mpg123_param(mh, MPG123_ADD_FLAGS, MPG123_QUIET, 0) == MPG123_OK
		&& mpg123_open(mh, data) == MPG123_OK && mpg123_scan(mh) == MPG123_OK
		&& mpg123_getformat(mh, &rate, &channels, &encoding) == MPG123_OK)
	{
		s = calloc(1, sizeof(Stream));
		s->name = strdup(data);
		s->lengthMs = (int)(mpg123_length(mh) * 1000LL / rate);
	}
	else
		fprintf(stderr, "fmodce: cannot open %s\n", data);
	mpg123_delete(mh);
	return s;
}

int FSOUND_Stream_GetLengthMs(Stream *s)
{
	return s ? s->lengthMs : 0;
}

int FSOUND_Stream_Play(int channel, Stream *s)
{
	if (!s)
		return -1;
	s->startMs = nowMs();
	fprintf(stderr, "fmodce: playing %s (%d ms)\n", s->name, s->lengthMs);
	return channel;
}

int FSOUND_Stream_GetTime(Stream *s)
{
	long long t;
	if (!s || !s->startMs)
		return 0;
	t = nowMs() - s->startMs;
	return t < s->lengthMs ? (int)t : s->lengthMs;
}

int FSOUND_Stream_Stop(Stream *s)
{
	if (!s)
		return 0;
	s->startMs = 0;
	return 1;
}

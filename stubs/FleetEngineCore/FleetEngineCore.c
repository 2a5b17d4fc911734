/*
 * Stand-in for FleetEngineCore, the product's native optimisation engine, which is not rebuilt
 * here. It has only the exports TaskManager calls and plans nothing: a task takes its jobs from
 * the input document, runs for a few seconds and reports every job as unassigned.
 * Strings cross as UTF-16; strings handed back are malloc'ed, the caller frees them.
 */
#include <pthread.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/time.h>
#include <unistd.h>

#define RUN_SECONDS 3.0

typedef struct {
    uint16_t Id[64];
    int32_t StatusCode;
    double Progress;
    double Cost;
    double BankCost;
    int32_t NumberOfRoutes;
    double TotalDist;
    double TotalTime;
} StatusInfo;

enum { LoadingData = 1, CalculatingMatrix = 2, CalculatingResultFound = 6, CalculationsDoneResultFound = 8 };

typedef struct {
    char id[64];
    char *jobs; /* the job ids, each ended by '\0' */
    int jobCount;
    double start;
    double stoppedProgress; /* < 0 while running */
} Task;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static FILE *logFile;
static int maxTasks, maxIdleTime, affinityMask, nextTask = 1, taskCount;
static Task *tasks;
static StatusInfo *statusBuffer;

static double now(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return tv.tv_sec + tv.tv_usec / 1e6;
}

static char *toUtf8(const uint16_t *s)
{
    size_t n = 0;
    while (s && s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 63); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 63); *p++ = 0x80 | (c & 63); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 63); *p++ = 0x80 | (c >> 6 & 63); *p++ = 0x80 | (c & 63); }
    }
    *p = 0;
    return out;
}

/* UTF-8 into a UTF-16 buffer of room units (room 0: a new malloc'ed string). */
static uint16_t *toUtf16(const char *s, uint16_t *buf, size_t room)
{
    size_t n = strlen(s);
    uint16_t *out = buf ? buf : malloc((n + 1) * 2), *p = out;
    if (!buf) room = n + 1;
    const unsigned char *u = (const unsigned char *)s;
    while (*u && (size_t)(p - out) + 2 < room + 1) {
        uint32_t c = *u++;
        if (c >= 0xF0) { c = (c & 7) << 18 | (u[0] & 63) << 12 | (u[1] & 63) << 6 | (u[2] & 63); u += 3; }
        else if (c >= 0xE0) { c = (c & 15) << 12 | (u[0] & 63) << 6 | (u[1] & 63); u += 2; }
        else if (c >= 0xC0) { c = (c & 31) << 6 | (u[0] & 63); u += 1; }
        if (c >= 0x10000) { c -= 0x10000; *p++ = 0xD800 + (c >> 10); *p++ = 0xDC00 + (c & 0x3FF); }
        else *p++ = c;
    }
    *p = 0;
    return out;
}

static bool fail(uint16_t **aErrorMessage, const char *text)
{
    *aErrorMessage = toUtf16(text, NULL, 0);
    return false;
}

static void logLine(const char *text)
{
    if (!logFile) return;
    fprintf(logFile, "%.3f %s\n", now(), text);
    fflush(logFile);
}

bool InitLog(int aService, const uint16_t *aApplicationName, uint16_t **aErrorMessage)
{
    *aErrorMessage = NULL;
    char *name = toUtf8(aApplicationName), path[4096];
    const char *dir = getenv("TMPDIR");
    snprintf(path, sizeof path, "%s/%s.log", dir && *dir ? dir : "/tmp", name);
    free(name);
    pthread_mutex_lock(&lock);
    if (logFile) fclose(logFile);
    logFile = fopen(path, "a");
    logLine(aService ? "log opened by the service" : "log opened by the desktop program");
    pthread_mutex_unlock(&lock);
    return logFile ? true : fail(aErrorMessage, "cannot open the log file");
}

void LogMessage(const uint16_t *aMessage)
{
    char *text = toUtf8(aMessage);
    pthread_mutex_lock(&lock);
    logLine(text);
    pthread_mutex_unlock(&lock);
    free(text);
}

bool InitializeTaskManager(int aMaxNumberOfTasks, int aMaxIdleTime, int aAffinityMask, uint16_t **aErrorMessage)
{
    *aErrorMessage = NULL;
    if (aMaxNumberOfTasks < 1) return fail(aErrorMessage, "the maximum number of tasks must be at least 1");
    pthread_mutex_lock(&lock);
    maxTasks = aMaxNumberOfTasks;
    maxIdleTime = aMaxIdleTime;
    affinityMask = aAffinityMask;
    char text[160];
    snprintf(text, sizeof text, "task manager: at most %d tasks, idle time %d, affinity mask %d", maxTasks, maxIdleTime, affinityMask);
    logLine(text);
    pthread_mutex_unlock(&lock);
    return true;
}

typedef void (*NetworkLoadProgressEvent)(int aNetworkIndex, int aMaxNetworkIndex, int aNetworkProgress);

bool LoadNetworks(NetworkLoadProgressEvent aProgressEvent, uint16_t **aErrorMessage)
{
    *aErrorMessage = NULL;
    const int networks = 2;
    for (int n = 1; n <= networks; n++)
        for (int p = 0; p <= 100; p += 25) {
            aProgressEvent(n, networks, p);
            usleep(20000);
        }
    return true;
}

bool FinalizeTaskManager(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < taskCount; i++) free(tasks[i].jobs);
    free(tasks);
    tasks = NULL;
    taskCount = 0;
    logLine("task manager finalized");
    pthread_mutex_unlock(&lock);
    return true;
}

static double progressOf(const Task *t)
{
    if (t->stoppedProgress >= 0) return t->stoppedProgress;
    double p = (now() - t->start) / RUN_SECONDS * 100;
    return p > 100 ? 100 : p;
}

static Task *findTask(const uint16_t *aTaskId)
{
    char *id = toUtf8(aTaskId);
    Task *found = NULL;
    for (int i = 0; i < taskCount && !found; i++)
        if (strcmp(tasks[i].id, id) == 0) found = &tasks[i];
    free(id);
    return found;
}

/* The root element's name must be FleetEngineInput; declarations and comments may come first. */
static bool isPlan(const char *xml)
{
    const char *p = xml;
    for (;;) {
        while (*p == ' ' || *p == '\t' || *p == '\r' || *p == '\n' || (unsigned char)*p == 0xEF || (unsigned char)*p == 0xBB || (unsigned char)*p == 0xBF) p++;
        if (strncmp(p, "<?", 2) == 0 || strncmp(p, "<!", 2) == 0) {
            p = strchr(p, '>');
            if (!p) return false;
            p++;
            continue;
        }
        return strncmp(p, "<FleetEngineInput", 17) == 0 && strchr(" \t\r\n>/", p[17]) != NULL;
    }
}

/* Collects the Id of every Job and StandbyJob element. */
static void readJobs(const char *xml, Task *t)
{
    t->jobs = malloc(strlen(xml) + 1);
    t->jobCount = 0;
    char *out = t->jobs;
    for (const char *p = xml; (p = strchr(p, '<')) != NULL; p++) {
        int len = strncmp(p, "<Job", 4) == 0 ? 4 : strncmp(p, "<StandbyJob", 11) == 0 ? 11 : 0;
        if (!len || !strchr(" \t\r\n", p[len])) continue;
        const char *end = strchr(p, '>'), *id = strstr(p, " Id=\"");
        if (!end || !id || id > end) continue;
        id += 5;
        const char *close = strchr(id, '"');
        memcpy(out, id, close - id);
        out += close - id;
        *out++ = 0;
        t->jobCount++;
    }
}

bool StartTask(const uint16_t *aXML, uint16_t **aTaskId, uint16_t **aErrorMessage)
{
    *aTaskId = NULL;
    *aErrorMessage = NULL;
    char *xml = toUtf8(aXML);
    if (!isPlan(xml)) {
        free(xml);
        return fail(aErrorMessage, "the input is not a FleetEngineInput document");
    }
    pthread_mutex_lock(&lock);
    int running = 0;
    for (int i = 0; i < taskCount; i++)
        if (progressOf(&tasks[i]) < 100 && tasks[i].stoppedProgress < 0) running++;
    if (running >= maxTasks) {
        pthread_mutex_unlock(&lock);
        free(xml);
        char text[120];
        snprintf(text, sizeof text, "the maximum number of tasks (%d) is running", maxTasks);
        return fail(aErrorMessage, text);
    }
    tasks = realloc(tasks, (taskCount + 1) * sizeof(Task));
    Task *t = &tasks[taskCount++];
    snprintf(t->id, sizeof t->id, "Task-%d", nextTask++);
    readJobs(xml, t);
    t->start = now();
    t->stoppedProgress = -1;
    char text[120];
    snprintf(text, sizeof text, "%s started with %d jobs", t->id, t->jobCount);
    logLine(text);
    *aTaskId = toUtf16(t->id, NULL, 0);
    pthread_mutex_unlock(&lock);
    free(xml);
    return true;
}

bool StopTask(const uint16_t *aTaskId, uint16_t **aErrorMessage)
{
    *aErrorMessage = NULL;
    pthread_mutex_lock(&lock);
    Task *t = findTask(aTaskId);
    if (t && t->stoppedProgress < 0) t->stoppedProgress = progressOf(t);
    pthread_mutex_unlock(&lock);
    return t ? true : fail(aErrorMessage, "unknown task id");
}

static void statusOf(const Task *t, StatusInfo *s)
{
    memset(s, 0, sizeof *s);
    toUtf16(t->id, s->Id, 63);
    s->Progress = progressOf(t);
    s->StatusCode = s->Progress >= 100 || t->stoppedProgress >= 0 ? CalculationsDoneResultFound
        : s->Progress < 10 ? LoadingData : s->Progress < 30 ? CalculatingMatrix : CalculatingResultFound;
    /* Nothing is planned: every job stays in the bank. */
    s->BankCost = t->jobCount;
    s->Cost = t->jobCount;
    s->NumberOfRoutes = 0;
}

bool GetStatus(const uint16_t *aTaskId, StatusInfo *aStatus, uint16_t **aErrorMessage)
{
    *aErrorMessage = NULL;
    pthread_mutex_lock(&lock);
    Task *t = findTask(aTaskId);
    if (t) statusOf(t, aStatus);
    pthread_mutex_unlock(&lock);
    return t ? true : fail(aErrorMessage, "unknown task id");
}

bool GetStatusAll(StatusInfo **aStatuses, int32_t *aSize, uint16_t **aErrorMessage)
{
    *aErrorMessage = NULL;
    pthread_mutex_lock(&lock);
    statusBuffer = realloc(statusBuffer, (taskCount + 1) * sizeof(StatusInfo));
    for (int i = 0; i < taskCount; i++) statusOf(&tasks[i], &statusBuffer[i]);
    *aStatuses = statusBuffer;
    *aSize = taskCount;
    pthread_mutex_unlock(&lock);
    return true;
}

bool GetResult(const uint16_t *aTaskId, uint16_t **aXML, uint16_t **aErrorMessage)
{
    *aXML = NULL;
    *aErrorMessage = NULL;
    pthread_mutex_lock(&lock);
    Task *t = findTask(aTaskId);
    if (t) {
        size_t room = 128;
        const char *id = t->jobs;
        for (int i = 0; i < t->jobCount; id += strlen(id) + 1, i++) room += strlen(id) + 32;
        char *xml = malloc(room), *p = xml;
        p += sprintf(p, "<FleetEngineOutput>\n  <UnassignedJobs>\n");
        id = t->jobs;
        for (int i = 0; i < t->jobCount; id += strlen(id) + 1, i++) p += sprintf(p, "    <Job Id=\"%s\" />\n", id);
        sprintf(p, "  </UnassignedJobs>\n</FleetEngineOutput>\n");
        *aXML = toUtf16(xml, NULL, 0);
        free(xml);
    }
    pthread_mutex_unlock(&lock);
    return t ? true : fail(aErrorMessage, "unknown task id");
}

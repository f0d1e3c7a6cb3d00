// Stand-in for Windows' User32 (a small native library, libUser32.so, that the build makes with
// g++): the two calls the map's drag makes, GetCursorPos and SetCursorPos, on one cursor point it
// keeps; nothing moves a real pointer.
struct POINT
{
    int x;
    int y;
};

static POINT cursor = { 0, 0 };

extern "C" int GetCursorPos(POINT* point)
{
    *point = cursor;
    return 1;
}

extern "C" int SetCursorPos(int x, int y)
{
    cursor.x = x;
    cursor.y = y;
    return 1;
}

/* Stand-in for FindWindow of user32.dll. There is no window system on this machine, so no window
   has the title asked for, and FindWindow returns 0 as it does then. */
int FindWindow(const char *className, const char *windowName)
{
    return 0;
}

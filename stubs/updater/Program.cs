// Plain stand-in for the vendor's outside update program (updater.exe), which is not to be had
// here. The program starts it with /checknow; it checks nothing and exits at once.
static class Program
{
    static int Main(string[] args)
    {
        return 0;
    }
}

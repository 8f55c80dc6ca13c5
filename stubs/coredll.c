/* Stand-in for coredll.dll, the Windows CE system library: only PlaySound, which
   Messages.Beep calls on every tap. There is no CE sound here: it plays nothing and
   reports success. Built into libcoredll.so by src/EasyBill.csproj. */
int PlaySound(const void *sound, void *module, int flags)
{
    (void)sound; (void)module; (void)flags;
    return 1;
}

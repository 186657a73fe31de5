// Stand-in for the outside namespace Registration: the program imports it (TangoDropBoxFtp.cs) and
// uses nothing of it.
namespace Registration
{
}

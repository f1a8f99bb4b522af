// Stand-in for the LZMA SDK (SevenZip.ICodeProgress): the progress listener a coder's Code call may be given.
namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}

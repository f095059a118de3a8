/*
 * Declares a void callback taking a TextFileContext host and a long updateNumber.
 */
namespace IxdaRex
{
    public delegate void ProjectStream(TextFileContext host, long updateNumber);
}

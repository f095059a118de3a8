/*
 * An exception that wraps an inner exception and stores the mode, localization directory and l10N
 * values in its Data dictionary.
 */
namespace IxdaRex {
using System;



public class DirectoryFactory:Exception
{
    public DirectoryFactory(Exception inner, String mode, String localizationDirectory, string l10N) : base(StoreTree.ClearTextFile(63187), inner)
    {
        Data[StoreTree.ClearTextFile(63232)] = mode;
        Data[StoreTree.ClearTextFile(63257)] = localizationDirectory;
        Data[StoreTree.ClearTextFile(63282)] = l10N;
    }
}



}

/*
 * Gives a read-only view over a list of column display states; later changes to the wrapped list
 * still show through.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Seldevel.ViewModel;
namespace IxdaRex
{
    public class ActionFactory : ReadOnlyCollection<ColumnDisplayState>
    {
        public ActionFactory(IList<ColumnDisplayState> keywordsList) :
            base(keywordsList)
        {
        }
    }
}

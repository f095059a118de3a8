/*
 * Declares four serializable subclasses that each add only a public parameterless constructor to
 * the Seldevel.ViewModel base of the same name, giving IxdaRex.WPF its own types.
 */
using System;

namespace IxdaRex.WPF
{
    [Serializable]
    public class TraceWindowDetails : Seldevel.ViewModel.TraceWindowDetails
    {
        public TraceWindowDetails() { }
    }

    [Serializable]
    public class SummaryWindowDetails : Seldevel.ViewModel.SummaryWindowDetails
    {
        public SummaryWindowDetails() { }
    }

    [Serializable]
    public class SummaryHostDetails : Seldevel.ViewModel.SummaryHostDetails
    {
        public SummaryHostDetails() { }
    }

    [Serializable]
    public class WindowDetails : Seldevel.ViewModel.WindowDetails
    {
        public WindowDetails() { }
    }
}

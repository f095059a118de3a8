/*
 * Callback signature for a trace event, given an ITraceEventArgs object.
 */
namespace IxdaRex
{
    public delegate void TemplateAttribute(Seldevel.Model.ITraceEventArgs args);
}

/*
 * Callback signature that receives one ExceptionBundle.
 */
namespace IxdaRex
{
    public delegate void PcitureConverter(Seldevel.ExceptionManagement.ExceptionBundle bundle);
}

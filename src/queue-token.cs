/*
 * Receives one ExceptionBundle, the same shape as PcitureConverter but a distinct type.
 */
namespace IxdaRex
{
    public delegate void QueueToken(Seldevel.ExceptionManagement.ExceptionBundle exBundle);
}

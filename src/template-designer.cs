/*
 * Callback signature that receives one ILicense.
 */
namespace IxdaRex
{
    public delegate void TemplateDesigner(Seldevel.Licensing.ILicense license);
}

/*
 * Plain holder for three values that a license window hands back to its caller: the action taken,
 * the license mode to use and the newly validated license. ToolbarService fills all three after a
 * successful key registration and passes the object to LoadPackage.
 */
namespace IxdaRex
{
    using IxdaRex.WPF;
    using System.Windows;
    using Seldevel.Licensing;

    /// <summary>
    /// Nothing is checked on set, and each property keeps its default (null or the enum's zero
    /// value) until assigned.
    /// </summary>
    public class WindowEditor
    {
        private StreamQueue actionTaken;
        private LicenseStatusMode effectiveMode;
        private ILicense newLicense;

        public WindowEditor()
        {
        }
        
        public StreamQueue ActionTaken
        {
            get
            {
                return this.actionTaken;
            }
            set
            {
                this.actionTaken = value;
            }
        }
        
        public Seldevel.Licensing.LicenseStatusMode EffectiveMode
        {
            get
            {
                return this.effectiveMode;
            }
            set
            {
                this.effectiveMode = value;
            }
        }

        public Seldevel.Licensing.ILicense NewLicense
        {
            get
            {
                return this.newLicense;
            }
            set
            {
                this.newLicense = value;
            }
        }
    }
}

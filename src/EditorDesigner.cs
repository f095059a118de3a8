/*
 * Holds one mutable Frozen flag with a plain get and set and no other behavior.
 */
namespace IxdaRex
{
  public class EditorDesigner
  {
    #region Fields
    private bool _Frozen;
    #endregion

    public EditorDesigner() {}

    #region Properties
    public bool Frozen
    {
      get => _Frozen;
      set => _Frozen = value;
    }
    #endregion
  }
}

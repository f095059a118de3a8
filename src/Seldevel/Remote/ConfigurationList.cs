namespace Seldevel.Remote
{
  /// <summary>
  /// Enumerates the different configuration templates that are present on the server.
  /// </summary>
  
  [Remoting.ConstructClass( Remoting.ConstructType.All )]
  public class ConfigurationList : IConfigurationList {

    private string[] _names;
    private string[] _ids;

    public ConfigurationList() {
    }

    #region IConfigurationList_Members

    /// <summary>
    /// The setters keep the caller's array reference as it is, with no copy, and accept null.
    /// </summary>
    public string[] Names {
      get { return _names; }
      set {
        _names = value;
      }
    }
    /// <summary>
    /// Nothing here keeps IDs the same length as Names.
    /// </summary>
    public string[] IDs {
      get { return _ids; }
      set {
        _ids = value;
      }
    }

    #endregion

  }
}

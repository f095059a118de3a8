using System;

namespace IxdaRex {
  /// <summary>
  /// The link is set once in the constructor and is read-only afterwards.
  /// </summary>
  class OutlineQueue: Attribute {

    public string Link {
      get;
      private set;
    }
    public OutlineQueue(string link) {
      Link = link;
    }
  }

}

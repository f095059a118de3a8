/*
 * Holds a fixed set of string fields and turns them into labelled lines. It can also capture a
 * value produced by a delegate without letting exceptions escape. ClearTextFile builds label/value
 * pairs in a fixed order and drops the empty ones. CopyPciture turns each remaining pair into a
 * single string through EditorStream.ClearTextFile. QuoteBuilder and ExitSolution let subclasses
 * fill these fields from code that may throw, storing a message instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.Licensing;
using Seldevel.Model;

namespace IxdaRex
{
  /// <summary>
  /// Subclasses fill the public fields; only the string fields listed in ClearTextFile reach the
  /// output, and aug does not.
  /// </summary>
  public abstract class DialogList
  {
    public string currentWrapper;
    public string handlerInitialized;
    public string userDataInitialized;
    public string node;
    public string namesInstance;
    public string activeName;
    public string outputLength;
    public string managerLength;
    public string childValues;
    public string firstOptions;
    public string filterSet;
    public string sessionCache;
    public string parentLine;
    public string childWindow;
    public string idCollection;
    public string rootVariable;
    public string lastData;
    public string urlAvailable;
    public string optionsInitialized;
    public string activeQuery;
    public string activeUserData;
    public string captionDisposed;
    public string captionHandle;
    public string keywordsCount;
    public string firstCategory;
    public List<string> aug;

    /// <summary>
    /// The order of the Add calls is the output order, and a subclass override that calls this
    /// method inherits that order.
    /// </summary>
    public virtual List<KeyValuePair<string, string>> ClearTextFile()
    {
      var list = new List<KeyValuePair<string, string>>();
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55601), this.currentWrapper));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55620), this.handlerInitialized));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55637), this.userDataInitialized));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55652), this.node));
      // childValues is passed through StoreStack.ClearTextFile with a second text argument before
      // it is stored.
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55673), StoreStack.ClearTextFile(this.childValues, StoreTree.ClearTextFile(10938))));
      // Some entries combine several fields in one formatted value, so the empty filter below
      // checks the formatted result, not each field.
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55716), string.Format(StoreTree.ClearTextFile(55737), this.firstOptions, this.filterSet)));
      var collection = list;
      var str = StoreTree.ClearTextFile(55798);
      var format = StoreTree.ClearTextFile(55825);
      // The argument order fixes which placeholder each field fills, so reordering this array
      // changes the text without any error.
      var args = new object[4]
                   {
                     this.namesInstance,
                     this.outputLength,
                     this.activeName,
                     this.managerLength
                   };
      // collection and source are the same list object as list, so every Add lands in one list.
      collection.Add(new KeyValuePair<string, string>(str, string.Format(format, args)));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55928), this.parentLine));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55961), this.childWindow));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55984), this.idCollection));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(55993), this.rootVariable));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56008), this.lastData));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56019), this.sessionCache));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56036), string.Format(StoreTree.ClearTextFile(56053), this.activeQuery, this.urlAvailable)));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56096), this.optionsInitialized));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56123), this.activeUserData));
      // captionDisposed is emitted directly after activeUserData.
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56170), this.captionDisposed));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56223), this.captionHandle));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56260), this.keywordsCount));
      list.Add(new KeyValuePair<string, string>(StoreTree.ClearTextFile(56305), this.firstCategory));
      var source = list;
      // Pairs with a null or empty value are dropped; for example, 25 pairs with 3 empty values
      // yield 22.
      return source.Where(pair => !string.IsNullOrEmpty(pair.Value)).ToList();
    }

    /// <summary>
    /// Every line uses the same middle text argument, and the lines keep the filtered order of
    /// ClearTextFile.
    /// </summary>
    public virtual List<string> CopyPciture()
    {
      return this.ClearTextFile().Select(pair =>
        EditorStream.ClearTextFile(pair.Key, StoreTree.ClearTextFile(15778), pair.Value)).ToList();
    }

    /// <summary>
    /// Overwrites target even on failure, so the field then holds the error text instead of its old
    /// value.
    /// </summary>
    protected void QuoteBuilder(ref string target, Func<string> getValue, Func<Exception, string> onError = null)
    {
      target = this.ExitSolution(getValue, onError);
    }

    /// <summary>
    /// Never throws from getValue: it returns the value, or onError's result, or the exception
    /// message.
    /// </summary>
    protected string ExitSolution(Func<string> getValue, Func<Exception, string> onError = null)
    {
      try
      {
        return getValue();
      }
      catch (Exception ex)
      {
        if (onError != null)
        {
          try
          {
            // An exception thrown by onError is swallowed, so the method falls back to the
            // original exception's message.
            return onError(ex);
          }
          catch
          {
          }
        }

        // This is the message of the exception from getValue, not of any exception from onError.
        return ex.Message;
      }
    }
  }
}

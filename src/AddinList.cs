/*
 * Returns a list of BitmapHelper records from two ints and two DateTime values.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex;

public interface AddinList
{
  List<BitmapHelper> ClearTextFile(int currentWrapper, int handlerInitialized, DateTime userDataInitialized, DateTime node);
}

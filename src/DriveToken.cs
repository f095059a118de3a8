/*
 * Contract with a read-only int, a list query taking an int and two DateTimes, and a parameterless
 * action.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex;

public interface DriveToken
{
  int ClearTextFile { get; }
  List<BitmapHelper> CopyPciture(int currentWrapper, DateTime handlerInitialized, DateTime userDataInitialized);
  void PrintBitmap();
}

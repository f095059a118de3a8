/*
 * Callback type that receives an Exception and returns nothing.
 */
using System;

namespace IxdaRex;

public delegate void DomainOptions(Exception exception);

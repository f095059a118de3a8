/*
 * Callback type that takes a FunctionDesigner and a long update number.
 */
namespace IxdaRex;

public delegate void ControlResolver(FunctionDesigner host, long updateNumber);

/*
 * Callback type that takes no arguments and returns nothing.
 */
namespace IxdaRex;

public delegate void ClientService();

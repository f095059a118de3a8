/*
 * Three int-backed constants with the values 0, 1 and 2.
 */
namespace IxdaRex;

public enum DomainAttribute : int
{
  currentWrapper = 0,
  handlerInitialized = 1,
  userDataInitialized = 2,
}

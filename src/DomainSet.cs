/*
 * Defines four enum members explicitly numbered 0 through 3.
 */
namespace IxdaRex {
    public enum DomainSet {
        FIND = 0,
        SPLIT = 1,
        TEXT = 2,
        SIZE = 3,
    }
}

/*
 * Turns a lock into a disposable object: the constructor enters the monitor on the given object
 * and Dispose exits it, so a using block holds the lock for its scope.
 */
using System;

namespace IxdaRex
{
    public static class DriveTree
    {
        public static FunctionQueue ReduceMethod(object lockObject)
        {
            return new FunctionQueue(lockObject);
        }
    }

    public class FunctionQueue : IDisposable
    {
        object lockObject;

        public FunctionQueue(object lockObject)
        {
            this.lockObject = lockObject;
            System.Threading.Monitor.Enter(lockObject);
        }
        public void Dispose()
        {
          System.Threading.Monitor.Exit(lockObject);    
        }
        
    }
}

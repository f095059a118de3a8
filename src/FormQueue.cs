/*
 * Builds an ordered ActivityStack from a fixed sequence of MethodStack instances, keeping those
 * whose GridType matches the requested flags. Instances registered through UncheckGroup live in
 * shared static state and join the result only for Professional status, so they must be registered
 * before ReduceMethod runs.
 */
using System.Collections.Generic;
using System.Linq;
using Seldevel.Licensing;

namespace IxdaRex
{
    public static class FormQueue
    {
        public static readonly List<MethodStack> keywordsList = new List<MethodStack> {};
        
        public static ActivityStack ReduceMethod(ConnectionSet keywordsList, LicenseStatusMode pathHandle, bool userData = false, ActivityDictionary versionLength = null)
        {
            // Insertion order is kept in the result, and EmulatorAttribute is always added last.
            var modelList = new List<MethodStack> {new ServerInvoker(keywordsList), new ComponentInvoker(), new FunctionDesigner(), new Menu(), new DockingPaneScope()};
            if (userData)
            {
                modelList.Add(new GroupToken());
            }
            modelList.Add(new DomainStack());
            modelList.Add(new PageInvoker());
            modelList.Add(new DiskInvoker());
            modelList.Add(new StubDictionary());
            modelList.Add(new AssemblyLayout());
            if (pathHandle == LicenseStatusMode.Professional)
            {
                modelList.Add(new PcitureCollection());
            }
            modelList.Add(new DiskConverter());
            var keywordsHashSet = new ActivityStack();

            if (FormQueue.keywordsList != null && pathHandle == LicenseStatusMode.Professional)
            {
                modelList.AddRange(FormQueue.keywordsList);
            }
            modelList.Add(new EmulatorAttribute());
            // The ConnectionSet is cast to StubType and used as a mask; an item stays only if its
            // GridType has every bit of that mask, so a zero mask keeps every item.
            keywordsHashSet.AddRange(from item in modelList
                where item.GridType.HasFlag((StubType)keywordsList)
                select item);

            if (versionLength != null)
            {
                keywordsHashSet.StatDefs = versionLength;
            }

            return keywordsHashSet;
        }

        public static void UncheckGroup(MethodStack keywordsList)
        {
            // Nothing checks for duplicates, so registering an instance twice makes it appear
            // twice.
            FormQueue.keywordsList.Add(keywordsList);
        }
    }
}

/*
 * Callback given a Jint Engine, a ComponentFactory loader and a ComponentDesigner result.
 */
using Jint;

namespace IxdaRex
{
    public delegate void ToolboxQueue(Engine engine, ComponentFactory loader, ComponentDesigner result);
}

// Stands in for Microsoft.JScript, which Mono does not have: the two members TabPanel calls,
// handing the script to the NuGet package Jint.
using System;

namespace Microsoft.JScript.Vsa
{
    public class VsaEngine
    {
        internal readonly Jint.Engine engine = new Jint.Engine();

        public static VsaEngine CreateEngineWithType(RuntimeTypeHandle type)
        {
            return new VsaEngine();
        }
    }
}

namespace Microsoft.JScript
{
    public class Eval
    {
        public static object JScriptEvaluate(object source, Vsa.VsaEngine engine)
        {
            return engine.engine.Evaluate(Convert.ToString(source)).ToObject();
        }
    }
}

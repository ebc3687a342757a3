using mixibrowse.Object;

namespace mixibrowse.script
{
    public class ParserScript : Script
    {
        MixiPageCache cache;
        public ParserScript(MixiPageCache cache) {
            this.cache = cache;
            typeNamespace = "parser";
            referUtilScript = true;
            // JScript sees the object as "cache", typed as mixibrowse.Object.MixiPageCache;
            // GlobalInstanceHandler must return it under the same key.
            globalItems["cache"] = "mixibrowse.Object.MixiPageCache";
        }

        protected override object GlobalInstanceHandler(string name) {
            switch (name) {
            case "cache":
                return cache;
            default:
                throw new Microsoft.Vsa.VsaException(Microsoft.Vsa.VsaError.GlobalInstanceInvalid);
            }
        }
    }
}

/*
 * Exposes one static Strings instance, shared by every LocalizedStrings, through the LR property.
 */
namespace WOL
{
    public class LocalizedStrings
    {
        public LocalizedStrings() { }

        private static Strings localizedResources = new Strings();

        public Strings LR
        {
            get { return localizedResources; }
        }
    }
}

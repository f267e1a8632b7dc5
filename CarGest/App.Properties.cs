namespace CarGest
{
    public partial class App
    {
        /// <summary>
        /// Inside App the name Properties would find Application.Properties, the application's
        /// property bag, before the namespace CarGest.Properties; this makes App's
        /// Properties.Resources the resource strings of CarGest.Properties.Resources.
        /// </summary>
        private static class Properties
        {
            internal class Resources : CarGest.Properties.Resources
            {
            }
        }
    }
}

namespace DRAROTEC.Windows.Controls
{
    /// <summary>
    /// Tipo di valore accettato da una TextBox con TextBoxMaskBehavior.
    /// </summary>
    public enum ValueTypes
    {
        NoNumeric,
        Integer,
        Double
    }
}

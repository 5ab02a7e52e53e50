/*
 * Enumerations for XSD attribute values and grouping; Form, ProcessContents and Use are the
 * nullable parameter types taken by IController's XSD factories.
 */
namespace XmlStudio.DataLayer
{
    public enum Form
    {
        Qualified,
        Unqualified
    }

    public enum GroupOperator
    {
        And,
        Or
    }

    public enum Multiplicity
    {
        ZeroOrOne,
        ZeroOrMore,
        One,
        OneOrMore
    }
    
    public enum ProcessContents
    {
        Strict,
        Lax,
        Skip
    }

    public enum Use
    {
        Optional,
        Prohibited,
        Required
    }
}

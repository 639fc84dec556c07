using System;

/// <summary>
/// A plan was asked to start while its storage account is not defined (BasePlan.Start); the console
/// then offers to edit the plan.
/// </summary>
public class CredentionalsNotSetException : Exception
{
    public CredentionalsNotSetException()
    {
    }
}

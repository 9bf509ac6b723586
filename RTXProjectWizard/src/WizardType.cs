namespace RTXProjectWizard
{
    /// <summary>
    /// The kind of project the wizard creates.
    /// </summary>
    public enum WizardType
    {
        RTSSApplication,
        Rtdll,
    }
}

namespace SnapMgrContracts
{
    // Might not have to expose this
    // Skip defining Sm prefix as this contract is internal to SM.
    class Reporting
    {
    }
}

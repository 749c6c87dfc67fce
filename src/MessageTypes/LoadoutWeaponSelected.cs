namespace MessageTypes
{
    /// <summary>
    /// Message carrying a single RuntimeWeapon reference in selectedWeapon.
    /// </summary>
    public struct LoadoutWeaponSelected
    {
        public RuntimeWeapon selectedWeapon;
    }
}

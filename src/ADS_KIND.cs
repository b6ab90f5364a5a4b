/// <summary>
/// Picks one of two ad networks: ADCOLONY is 0 and APPLOVIN is 1.
/// </summary>
enum ADS_KIND
{
    ADCOLONY = 0,
    APPLOVIN
}

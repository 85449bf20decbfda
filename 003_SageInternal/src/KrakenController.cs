public class KrakenController : BossController
{
}

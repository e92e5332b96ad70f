/*
 * Inserts ActivitySweepstakesDetailSettings rows through the inherited ServiceBase Insert.
 */
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivitySweepstakesDetailSettingsService : ServiceBase<ActivitySweepstakesDetailSettings>
    {
        public void Add(ActivitySweepstakesDetailSettings model)
        {
            base.Insert(model);
        }

    }
}

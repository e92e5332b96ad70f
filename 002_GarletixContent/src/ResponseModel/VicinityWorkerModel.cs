/*
 * Response model with a worker count and a list of avatar strings.
 */
using System.Collections.Generic;

namespace Garletix.Content.ResponseModel
{
    public class VicinityWorkerModel
    {
        public int WorkerCount { get; set; }

        public List<string> AvatarList { get; set; }
    }
}

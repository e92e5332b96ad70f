/*
 * Response model that groups business districts under an area name; each child gives a district Id
 * and BizName.
 */
using System.Collections.Generic;

namespace Garletix.Content.ResponseModel
{
    public class BusinessDistrictResponseModel
    {
        public string AreaName { get; set; }

        public List<BizModel> Childrens { get; set; }

        public class BizModel
        {
            public int Id { get; set; }

            public string BizName { get; set; }
        }
    }
}

/*
 * Reply shape that InteractiveAPI.NotifyPlayEnded deserializes: a success flag and a data string.
 */
namespace LanneRo.Model.Entity
{
    public class ApiResult
    {
        public ApiResult()
        {

        }
        public bool success { get; set; }
        public string data { get; set; }
    }
}

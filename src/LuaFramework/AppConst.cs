namespace LuaFramework
{
    public class AppConst
    {
        /// <summary>Where the table files read directly from disk live: the data folder.</summary>
        public static string PROTO_DATA_PATH
        {
            get { return Util.DataPath; }
        }
    }
}

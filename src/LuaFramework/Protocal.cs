/*
 * Integer codes for connect, exception drop and normal disconnect.
 */
namespace LuaFramework {
    public class Protocal {
        public const int Connect = 1;  	//连接服务器
        public const int Exception = 2;	//异常掉线
        public const int Disconnect = 3;	//正常断线
    }
}

namespace Network
{
	/// <summary>
	/// Holds one socket call's header fields, raw request bytes and untyped response.
	/// </summary>
	public class SocketProtocol {
        // 调用状态
		public int Status;
        // 序列号
		public int Sn;
        // 目标服务器
		public int Dest;
        // 请求指令
        public int Cmd;
        // 请求序号
        public int No;
        // 请求版本
        public int Ver;
        // 调用时间
		public long Time;
        // 请求数据
        public byte[] Request;
        // 响应数据
		public object Response;
	}
}

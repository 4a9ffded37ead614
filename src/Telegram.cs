/*
 * Carries one message between a numbered sender and receiver, with a dispatch delay and a string
 * payload; the constructor only copies its five arguments into the fields.
 */
using UnityEngine;
/// <summary>
/// 消息对象的结构，额外加入一个json数据格式头，用于方法传值（避免定义大量重载方法）
/// </summary>
public struct Telegram {
    public int sender;//发送者
    public int receiver;//接受者
    public Message msg;//消息枚举
    public double dispatchTime;//延迟
    public string extraInto;//单次结构体传值

    public Telegram(int sender, int receiver, Message msg, double dispatchTime, string extraInto) {
        this.sender = sender;
        this.receiver = receiver;
        this.msg = msg;
        this.dispatchTime = dispatchTime;
        this.extraInto = extraInto;
    }
}

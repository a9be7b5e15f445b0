/*
 * Message roles numbered 0 to 5, from Request to PONG.
 */
using System;

namespace SelreFen.Protocols.UWP
{
    public enum MessageType
    {
        Request = 0,
        Response = 1,
        OneWayMessage=2,
        Exception=3,
        PING=4,
        PONG=5,
       
    }
}

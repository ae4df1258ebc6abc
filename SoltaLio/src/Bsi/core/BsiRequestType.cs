/*
 * Names the two request kinds the bridge client can send.
 */
using System;

namespace SoltaLio.Bsi.core
{
    [Serializable]
    public enum BsiRequestType
    {
        PARTINQUIRY,
        PICKLIST
    }
}

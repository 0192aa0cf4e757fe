/*
 * Sends a raw byte buffer of the given size to one player using a LiteNetLib DeliveryMethod.
 */
using LiteNetLib;
using BraviLor.Api.Idents;

namespace BraviLor.Api.Multiplayer.Interop;

internal unsafe delegate void SendToOneDelegate(PlayerId player, byte* data, int size, DeliveryMethod delivery);

/*
 * Declares two serializer interfaces, each paired with one class declaring no members.
 */
namespace BraviLor.Api.Multiplayer.Serialization;

public interface IRelaySerializer;

public class RelaySerializer : IRelaySerializer;

public interface IRelaySerializerRegistration;

public class DefaultRelaySerializerRegistration : IRelaySerializerRegistration;

namespace ProtocolData {
}

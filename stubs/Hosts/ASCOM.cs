namespace ASCOM { }

namespace Lextm.SharpSnmpLib { }

"""Stand-in for SQL Server on 127.0.0.1:1433: speaks SqlClient's TDS, runs queries on SQLite file argv[1]."""
import socketserver
import sqlite3
import struct
import sys


def b_varchar(text):
    return bytes([len(text)]) + text.encode('utf-16-le')


def done(status, count):
    return struct.pack('<BHHQ', 0xFD, status, 0, count)


def run(db, sql):
    try:
        cursor = db.execute(sql)
        rows = cursor.fetchall()
    except sqlite3.Error as error:
        text = str(error)
        body = struct.pack('<iBBH', 0, 1, 16, len(text)) + text.encode('utf-16-le') + bytes(6)
        return struct.pack('<BH', 0xAA, len(body)) + body + done(0x02, 0)
    if not cursor.description:
        return done(0x10, max(cursor.rowcount, 0))
    out = struct.pack('<BH', 0x81, len(cursor.description))
    for column in cursor.description:
        out += struct.pack('<IHBH5B', 0, 1, 0xE7, 8000, 9, 4, 0xD0, 0, 0x34) + b_varchar(column[0])
    for row in rows:
        out += b'\xd1'
        for value in row:
            text = str(value).encode('utf-16-le')
            out += b'\xff\xff' if value is None else struct.pack('<H', len(text)) + text
    return out + done(0x10, len(rows))


class Client(socketserver.BaseRequestHandler):
    def handle(self):
        db = sqlite3.connect(sys.argv[1], isolation_level=None)
        stream = self.request.makefile('rb')
        data = b''
        while header := stream.read(8):
            kind, status, length = struct.unpack('>BBH4x', header)
            data += stream.read(length - 8)
            if not status & 0x01:
                continue
            start = int.from_bytes(data[:4], 'little')
            if kind == 0x12:
                reply = struct.pack('>BHHBHHB6xB', 0, 11, 6, 1, 17, 1, 0xFF, 0x02)
            elif kind == 0x10:
                reply = struct.pack('<BH5B5x', 0xAD, 10, 0x01, 0x73, 0x0B, 0x00, 0x03) + done(0, 0)
            elif kind == 0x0E:
                reply = run(db, {5: 'BEGIN', 7: 'COMMIT', 8: 'ROLLBACK'}[data[start]])
            else:
                reply = run(db, data[start:].decode('utf-16-le'))
            for offset in range(0, len(reply), 4000):
                part = reply[offset:offset + 4000]
                self.request.sendall(struct.pack('>BBHI', 0x04, offset + 4000 >= len(reply), len(part) + 8, 0) + part)
            data = b''
        db.close()


socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Client).serve_forever()

// Stand-in for the maker's managed-system backend (socket.io plus its HTTP login and settings API) and
// for the unattended-access relay (socket.io), on one or more ports of 127.0.0.1.
//   node server.js [ports, comma-separated; default 8443,8444] [folder; default ./sio-received]
// Everything a service sends is appended to FOLDER/received.jsonl as {port, socket, event, data}
// (binary data as base64). Accounts are read from FOLDER/accounts.json:
//   {"user": {"password": "...", "systemId": "<guid>", "settings": {...RaConfig JSON...}}}.
// What a remote operator or client does comes in over HTTP on the same ports:
//   POST /command {type, data}          the backend sends a remote command to each registered managed system
//   POST /relay   {event, data, binary} the relay passes a client's step on (data base64 when binary)
//   GET  /relay?Da=ID                   200 when a server with that id is registered, else 404
// A viewer (the client's outgoing engine) connects to the relay with ?Da=ID&cR=ITS_NAME: each of its
// steps goes to the server with that id, and that server's answers naming it (cR) come back to it only.
// Event and property names on the wire are the service's hidden-string members (each is its own name).
const fs = require('fs');
const http = require('http');
const path = require('path');
const socketio = require('socket.io');

const ports = (process.argv[2] || '8443,8444').split(',').map(Number);
const folder = path.resolve(process.argv[3] || 'sio-received');
const pingMs = Number(process.env.SIO_PING_MS || 5000);
fs.mkdirSync(folder, { recursive: true });

const managed = new Set();
const relayed = new Set();
const viewers = new Set();
const serverOf = id => [...relayed].find(socket => socket.serverId === id);
let requestId = 0;
let pingId = 0;

function plain(value) {
  if (Buffer.isBuffer(value)) return value.toString('base64');
  if (Array.isArray(value)) return value.map(plain);
  if (value && typeof value === 'object') {
    const copy = {};
    for (const key of Object.keys(value)) copy[key] = plain(value[key]);
    return copy;
  }
  return value;
}

function record(port, socket, event, data) {
  const line = JSON.stringify({ port, socket, event, data: plain(data), time: new Date().toISOString() });
  fs.appendFileSync(path.join(folder, 'received.jsonl'), line + '\n');
}

function readBody(req) {
  return new Promise(resolve => {
    let body = '';
    req.on('data', chunk => { body += chunk; });
    req.on('end', () => { try { resolve(JSON.parse(body || '{}')); } catch (e) { resolve({}); } });
  });
}

function answer(res, status, json) {
  res.writeHead(status, { 'Content-Type': 'application/json' });
  res.end(JSON.stringify(json));
}

const tokens = {};
function accounts() {
  const file = path.join(folder, 'accounts.json');
  return fs.existsSync(file) ? JSON.parse(fs.readFileSync(file, 'utf8')) : {};
}

async function handle(port, req, res) {
  const body = req.method === 'POST' ? await readBody(req) : {};
  record(port, null, req.method + ' ' + req.url, req.url === '/login' ? { user: body.user } : body);
  if (req.url === '/login') {
    const account = accounts()[body.user];
    if (!account || account.password !== body.password) return answer(res, 401, { message: 'wrong login' });
    const token = Math.random().toString(36).slice(2);
    tokens[token] = body.user;
    return answer(res, 200, { token, systemId: account.systemId });
  }
  if (req.url === '/settings') {
    const user = tokens[(req.headers.authorization || '').replace('Bearer ', '')];
    if (!user) return answer(res, 401, { message: 'not logged in' });
    const account = accounts()[user];
    if (!account.settings) return answer(res, 404, { message: 'no settings' });
    return answer(res, 200, { name: user, lastModified: new Date().toISOString(), body: account.settings });
  }
  if (req.url === '/command') {
    const id = ++requestId;
    for (const socket of managed) {
      socket.emit('MessageEvent', { TypeProperty: body.type, DataProperty: body.data, SessionIdProperty: socket.id, RequestIdProperty: id });
    }
    return answer(res, 200, { requestId: id, systems: managed.size });
  }
  if (req.method === 'GET' && req.url.startsWith('/relay?')) {
    const id = new URL(req.url, 'http://127.0.0.1').searchParams.get('Da');
    return serverOf(id) ? answer(res, 200, { Da: id }) : answer(res, 404, { message: 'no server ' + id });
  }
  if (req.url === '/relay') {
    const data = body.binary ? Buffer.from(body.data, 'base64') : body.data;
    for (const socket of relayed) socket.emit(body.event, data);
    return answer(res, 200, { servers: relayed.size });
  }
  answer(res, 404, { message: 'not found' });
}

for (const port of ports) {
  const server = http.createServer((req, res) => {
    if (!req.url.startsWith('/socket.io')) handle(port, req, res);
  });
  const io = socketio(server, { serveClient: false });
  io.on('connection', socket => {
    record(port, socket.id, 'connect', null);
    const query = socket.handshake.query;
    if (query.cR) {
      socket.viewer = { server: query.Da, client: query.cR };
      viewers.add(socket);
    }
    socket.use((packet, next) => {
      record(port, socket.id, packet[0], packet[1]);
      const [event, data] = packet;
      if (socket.viewer) {
        const server = serverOf(socket.viewer.server);
        if (server) server.emit(event, data);
      } else if (relayed.has(socket) && data && data.cR) {
        for (const viewer of viewers)
          if (viewer.viewer.client === data.cR && viewer.viewer.server === socket.serverId) viewer.emit(event, data);
      }
      next();
    });
    // A managed system registers and is pinged from then on; it answers each ping.
    socket.on('SioEventRegister', () => {
      managed.add(socket);
      if (!socket.pinger) {
        socket.pinger = setInterval(() => socket.emit('PingEvent', { pingId: ++pingId, serverTime: Date.now() }), pingMs);
      }
    });
    // An unattended-access server registers its id with the relay.
    socket.on('ci', data => {
      socket.serverId = data && data.Da;
      relayed.add(socket);
      socket.emit('ci', { Cu: true });
    });
    socket.on('disconnect', reason => {
      record(port, socket.id, 'disconnect', reason);
      clearInterval(socket.pinger);
      managed.delete(socket);
      relayed.delete(socket);
      viewers.delete(socket);
      // The relay tells the server that its viewer left.
      const server = socket.viewer && serverOf(socket.viewer.server);
      if (server) server.emit('cj', { cR: socket.viewer.client });
    });
  });
  server.listen(port, '127.0.0.1', () => console.log('socket.io backend stand-in on http://127.0.0.1:' + port + '/, records in ' + folder));
}

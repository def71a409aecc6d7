// Starts a site folder under tools/serve and a headless Chromium for the browser tests.
const { spawn } = require('child_process');
const path = require('path');
const http = require('http');
const { chromium } = require('playwright-core');
const root = path.resolve(__dirname, '../..');

function get(url) {
  return new Promise(res => http.get(url, r => { r.resume(); res(r.statusCode); }).on('error', () => res(0)));
}

async function start(port, dir, page) {
  const p = spawn(path.join(root, 'tools/serve'), [dir || path.join(root, 'web'), String(port)], { stdio: 'ignore', detached: true });
  const url = `http://127.0.0.1:${port}/`;
  for (let i = 0; i < 240 && (await get(url + (page || 'Default.aspx'))) !== 200; i++) await new Promise(r => setTimeout(r, 500));
  const browser = await chromium.launch({ executablePath: '/usr/bin/chromium', headless: true,
    args: ['--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
  return { url, browser, async stop() { await browser.close(); try { process.kill(-p.pid, 'SIGTERM'); } catch (e) {} } };
}

module.exports = { start, root };

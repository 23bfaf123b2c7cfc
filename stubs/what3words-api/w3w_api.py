#!/usr/bin/env python3
"""Stand-in for the what3words API (v2 and v3), which can't be reached from here.

Usage: python3 w3w_api.py PORT  (listens on 127.0.0.1:PORT; the API's base is http://127.0.0.1:PORT/v2/ or /v3/).
The world is a grid of squares STEP degrees wide. Each square's three word address is its index written in
base len(WORDS), one word a digit, with a word list made here. Every answer is computed from the request.
"""
import json
import math
import sys
from decimal import Decimal, InvalidOperation
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

STEP = Decimal('0.001')
ROWS, COLS = 180 * 1000, 360 * 1000
SYLLABLES = [c + v for c in 'bcdfghjklmnprstvwxyz' for v in 'aeiou']
WORDS = [a + b for a in SYLLABLES for b in SYLLABLES]
INDEX = {word: i for i, word in enumerate(WORDS)}
N = len(WORDS)


class ApiError(Exception):
    def __init__(self, status, code, message):
        super().__init__(message)
        self.status, self.code = status, code


def split_words(text):
    parts = text.lstrip('/').lower().split('.')
    if len(parts) != 3:
        raise ApiError(400, 'BadWords', 'A 3 word address is three words joined by dots')
    return parts


def word_index(word):
    if word not in INDEX:
        raise ApiError(400, 'BadWords', 'Unknown word: ' + word)
    return INDEX[word]


def square_of_words(text):
    first, second, third = split_words(text)
    square = (word_index(first) * N + word_index(second)) * N + word_index(third)
    if square >= ROWS * COLS:
        raise ApiError(400, 'BadWords', 'No square has the address ' + text)
    return square


def square_of_point(text):
    try:
        lat, lng = (Decimal(value) for value in text.split(','))
        row, col = math.floor((lat + 90) / STEP), math.floor((lng + 180) / STEP)
    except (ValueError, InvalidOperation):
        raise ApiError(400, 'BadCoordinates', 'Coordinates are lat,lng')
    if not (0 <= row < ROWS and 0 <= col < COLS):
        raise ApiError(400, 'BadCoordinates', 'Coordinates are off the grid: ' + text)
    return row * COLS + col


def words_of(square):
    return '.'.join(WORDS[digit] for digit in (square // (N * N), square // N % N, square % N))


def corners(square):
    row, col = divmod(square, COLS)
    southwest = (-90 + row * STEP, -180 + col * STEP)
    northeast = (southwest[0] + STEP, southwest[1] + STEP)
    centre = (southwest[0] + STEP / 2, southwest[1] + STEP / 2)
    return southwest, northeast, centre


def latlng(point):
    return {'lat': float(point[0]), 'lng': float(point[1])}


def place(square):
    lat, lng = corners(square)[2]
    return 'Square {} near {:.2f},{:.2f}'.format(square, lat, lng)


def suggest(query, text_key):
    first, second, fragment = split_words(query.get(text_key, ''))
    base = (word_index(first) * N + word_index(second)) * N
    squares = [base + INDEX[w] for w in WORDS if w.startswith(fragment) and base + INDEX[w] < ROWS * COLS]
    if 'focus' in query:
        focus = corners(square_of_point(query['focus']))[2]
        squares.sort(key=lambda s: sum((a - b) ** 2 for a, b in zip(corners(s)[2], focus)))
    return list(enumerate(squares[:int(query.get('count', 3))], 1))


def v2_square(square):
    southwest, northeast, centre = corners(square)
    return {'words': words_of(square), 'bounds': {'southwest': latlng(southwest), 'northeast': latlng(northeast)},
            'geometry': latlng(centre)}


def v3_square(square):
    southwest, northeast, centre = corners(square)
    return {'words': words_of(square), 'square': {'southwest': latlng(southwest), 'northeast': latlng(northeast)},
            'coordinates': latlng(centre)}


def v2_suggestions(query):
    return {'suggestions': [{'words': words_of(s), 'rank': rank, 'place': place(s), 'geometry': latlng(corners(s)[2])}
                            for rank, s in suggest(query, 'addr')]}


ROUTES = {
    '/v2/forward': lambda q: v2_square(square_of_words(q.get('addr', ''))),
    '/v2/reverse': lambda q: v2_square(square_of_point(q.get('coords', ''))),
    '/v2/autosuggest': v2_suggestions,
    '/v2/autosuggest-ml': v2_suggestions,
    '/v3/convert-to-coordinates': lambda q: v3_square(square_of_words(q.get('words', ''))),
    '/v3/convert-to-3wa': lambda q: v3_square(square_of_point(q.get('coordinates', ''))),
    '/v3/autosuggest': lambda q: {'suggestions': [{'words': words_of(s), 'rank': rank, 'nearestPlace': place(s)}
                                                  for rank, s in suggest(q, 'input')]},
}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = {key: values[0] for key, values in parse_qs(url.query).items()}
        try:
            if not query.get('key'):
                raise ApiError(401, 'MissingKey', 'An API key is required')
            if url.path not in ROUTES:
                raise ApiError(404, 'NotFound', 'No such resource: ' + url.path)
            status, body = 200, ROUTES[url.path](query)
        except ApiError as e:
            status, body = e.status, {'error': {'code': e.code, 'message': str(e)}}
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


if __name__ == '__main__':
    ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
